// Stand-in for the Abp.EntityFrameworkCore package, which no registry here serves.
using Abp.Configuration.Startup;
using Abp.Domain.Entities;
using Abp.Domain.Entities.Auditing;
using Abp.Domain.Uow;
using Abp.Events.Bus.Entities;
using Abp.Runtime.Session;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Query;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Abp.EntityFrameworkCore
{
    public abstract class AbpDbContext(DbContextOptions options) : DbContext(options)
    {
        public IAbpSession AbpSession { get; set; } = NullAbpSession.Instance;
        public IMultiTenancyConfig MultiTenancyConfig { get; set; }
        public ICurrentUnitOfWorkProvider CurrentUnitOfWorkProvider { get; set; }
        public bool SuppressAutoSetTenantId { get; set; }

        protected virtual bool IsSoftDeleteFilterEnabled => CurrentUnitOfWorkProvider?.Current?.IsFilterEnabled(AbpDataFilters.SoftDelete) == true;

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
            foreach (var entityType in modelBuilder.Model.GetEntityTypes().Where(e => e.BaseType == null))
            {
                if ((bool)Generic(nameof(ShouldFilterEntity), entityType.ClrType).Invoke(this, new object[] { entityType }))
                    modelBuilder.Entity(entityType.ClrType).HasQueryFilter((LambdaExpression)Generic(nameof(CreateFilterExpression), entityType.ClrType).Invoke(this, null));
            }
        }

        private static MethodInfo Generic(string name, Type type)
            => typeof(AbpDbContext).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(type);

        /// <summary>
        /// In this stub only soft-delete entities get a query filter, unlike ABP, which also
        /// filters IMayHaveTenant and IMustHaveTenant entities by tenant.
        /// </summary>
        protected virtual bool ShouldFilterEntity<TEntity>(IMutableEntityType entityType) where TEntity : class
            => typeof(ISoftDelete).IsAssignableFrom(typeof(TEntity));

        protected virtual Expression<Func<TEntity, bool>> CreateFilterExpression<TEntity>() where TEntity : class
            => typeof(ISoftDelete).IsAssignableFrom(typeof(TEntity)) ? e => !IsSoftDeleteFilterEnabled || !((ISoftDelete)e).IsDeleted : null;

        protected virtual Expression<Func<T, bool>> CombineExpressions<T>(Expression<Func<T, bool>> expression1, Expression<Func<T, bool>> expression2)
            => Expression.Lambda<Func<T, bool>>(Expression.AndAlso(expression1.Body, ReplacingExpressionVisitor.Replace(expression2.Parameters[0], expression1.Parameters[0], expression2.Body)), expression1.Parameters);

        public override int SaveChanges(bool acceptAllChangesOnSuccess)
        {
            // This stub never fills or uses the report, so it raises no entity change events,
            // unlike ABP, which triggers them after saving.
            var changeReport = new EntityChangeReport();
            foreach (var entry in ChangeTracker.Entries().ToList())
            {
                if (entry.State == EntityState.Added)
                    ApplyAbpConceptsForAddedEntity(entry, AbpSession.UserId, changeReport);
                else if (entry.State == EntityState.Modified)
                    ApplyAbpConceptsForModifiedEntity(entry, AbpSession.UserId, changeReport);
                else if (entry.State == EntityState.Deleted)
                    ApplyAbpConceptsForDeletedEntity(entry, AbpSession.UserId, changeReport);
            }

            return base.SaveChanges(acceptAllChangesOnSuccess);
        }

        protected virtual void ApplyAbpConceptsForAddedEntity(EntityEntry entry, long? userId, EntityChangeReport changeReport)
        {
            CheckAndSetMustHaveTenantIdProperty(entry.Entity);
            SetCreationAuditProperties(entry.Entity, userId);
        }

        protected virtual void ApplyAbpConceptsForModifiedEntity(EntityEntry entry, long? userId, EntityChangeReport changeReport)
            => SetModificationAuditProperties(entry.Entity, userId);

        protected virtual void ApplyAbpConceptsForDeletedEntity(EntityEntry entry, long? userId, EntityChangeReport changeReport)
        {
            if (!(entry.Entity is ISoftDelete softDelete))
                return;
            entry.State = EntityState.Modified;
            softDelete.IsDeleted = true;
            SetDeletionAuditProperties(entry.Entity, userId);
        }

        protected virtual void CheckAndSetMustHaveTenantIdProperty(object entityAsObj)
        {
            // In this stub a null current tenant leaves TenantId at 0, unlike ABP, which throws an
            // AbpException.
            if (!SuppressAutoSetTenantId && entityAsObj is IMustHaveTenant entity && entity.TenantId == 0)
                entity.TenantId = GetCurrentTenantIdOrNull() ?? 0;
        }

        protected virtual int? GetCurrentTenantIdOrNull()
            => CurrentUnitOfWorkProvider?.Current != null ? CurrentUnitOfWorkProvider.Current.GetTenantId() : AbpSession.TenantId;

        protected virtual void SetCreationAuditProperties(object entityAsObj, long? userId)
            => EntityAuditingHelper.SetCreationAuditProperties(MultiTenancyConfig, entityAsObj, AbpSession.TenantId, userId, CurrentUnitOfWorkProvider?.Current?.AuditFieldConfiguration);

        protected virtual void SetModificationAuditProperties(object entityAsObj, long? userId)
            => EntityAuditingHelper.SetModificationAuditProperties(MultiTenancyConfig, entityAsObj, AbpSession.TenantId, userId, CurrentUnitOfWorkProvider?.Current?.AuditFieldConfiguration);

        protected virtual void SetDeletionAuditProperties(object entityAsObj, long? userId)
            => EntityAuditingHelper.SetDeletionAuditProperties(MultiTenancyConfig, entityAsObj, AbpSession.TenantId, userId, CurrentUnitOfWorkProvider?.Current?.AuditFieldConfiguration);
    }
}
