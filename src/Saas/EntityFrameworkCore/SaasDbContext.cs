/*
 * Generic ABP DbContext base that adds Saas rules to ABP's save and query handling. When an entity
 * is added, its bill date is truncated and a blank bill number is generated, both before the ABP
 * base handling. Creation, modification and deletion audit fields are set by
 * SaasEntityAuditingHelper, using the session user name and the current unit-of-work filters.
 * Tenant ids for IMustHaveTenant entities must resolve to a non-zero value. Each IHasDisabled
 * entity gets a global query filter that hides disabled rows only while the HasDisabled
 * unit-of-work filter is enabled.
 */
using Abp;
using Abp.Dependency;
using Abp.Domain.Entities;
using Abp.EntityFrameworkCore;
using Abp.Extensions;
using Abp.Runtime.Session;
using JetBrains.Annotations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Saas.Configuration;
using Saas.Dapper.Entities;
using Saas.Domain.Entities.Auditing;
using Saas.Entities;
using Saas.Runtime.Session;
using Saas.SerialNo;
using System;
using System.Linq.Expressions;

namespace Saas.EntityFrameworkCore
{
    public abstract class SaasDbContext<TContext>:AbpDbContext
         where TContext : DbContext
    {
        /// <summary>
        /// Read each time a query runs, because the filter lambda captures this context instance.
        /// With no current unit of work it yields false.
        /// </summary>
        protected virtual bool IsHasDisabledFilterEnabled => CurrentUnitOfWorkProvider?.Current?.IsFilterEnabled("HasDisabled") == true;
        /// <summary>
        /// Saas Session
        /// </summary>
        public IMgSaasSession SaasSession { get; set; }
        /// <summary>
        /// 单据编号生成器
        /// </summary>
        public IBillNoGenerate SerialNoGenerate { get; set; }

        public SaasDbContext([NotNull] DbContextOptions<TContext> options)
            : base(options)
        {
            // Defaults, so SaasSession.UserName and SerialNoGenerate.SetSerialNo have an object to
            // call until other instances are assigned through the public setters.
            SaasSession = NullMgSaasSession.Instance;
            SerialNoGenerate = NullBillNoGenerate.Instance;
        }
        /// <summary>
        /// 当向数据表添加数据的时候，设置一些公共字段的值
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="userId"></param>
        /// <param name="changeReport"></param>
        protected override void ApplyAbpConceptsForAddedEntity(EntityEntry entry, long? userId, Abp.Events.Bus.Entities.EntityChangeReport changeReport)
        {
            // Runs before the base call, so the truncated date is the value that gets saved.
            if (entry.Entity is IHasBillDate model)
                model.BillDate = model.BillDate.Date;
            
            // The bill number is assigned before base tenant and audit handling for this entry.
            CheckAndSetSerialNo(entry);

            base.ApplyAbpConceptsForAddedEntity(entry, userId, changeReport);
        }

        protected override void ApplyAbpConceptsForModifiedEntity(EntityEntry entry, long? userId, Abp.Events.Bus.Entities.EntityChangeReport changeReport)
        {
            base.ApplyAbpConceptsForModifiedEntity(entry, userId, changeReport);
        }

        protected override void ApplyAbpConceptsForDeletedEntity(EntityEntry entry, long? userId, Abp.Events.Bus.Entities.EntityChangeReport changeReport)
        {
            base.ApplyAbpConceptsForDeletedEntity(entry, userId, changeReport);
        }

        protected override void CheckAndSetMustHaveTenantIdProperty(object entityAsObj)
        {
            if (SuppressAutoSetTenantId)
            {
                return;
            }

            if (!(entityAsObj is IMustHaveTenant))
            {
                return;
            }
            int? tenantId = GetCurrentTenantIdOrNull();
            // A missing or zero tenant id aborts the save with an exception instead of storing 0.
            if (!tenantId.HasValue || tenantId == 0)
            {
                throw new AbpException("无法获取操作用户租户信息,请重试!");
            }
            entityAsObj.As<IMustHaveTenant>().TenantId = tenantId.Value;
        }

        protected override void SetCreationAuditProperties(object entityAsObj, long? userId)
        {
            // The base implementation is not called. The helper sets both the creation audit
            // fields and the initial approval fields; the filters argument is null when there is
            // no current unit of work.
            SaasEntityAuditingHelper.SetCreationAuditProperties(MultiTenancyConfig, entityAsObj, AbpSession.TenantId, userId, SaasSession.UserName, CurrentUnitOfWorkProvider?.Current?.Filters);
            SaasEntityAuditingHelper.SetCreateApprovedProperties(MultiTenancyConfig, entityAsObj, AbpSession.TenantId, userId, SaasSession.UserName, CurrentUnitOfWorkProvider?.Current?.Filters);
        }

        /// <summary>
        /// 自动设置单据编号
        /// </summary>
        /// <param name="entry"></param>
        protected virtual void CheckAndSetSerialNo(EntityEntry entry)
        {
            // Only IMayAutoBillNo entities whose BillNo is null, empty or whitespace get a
            // generated number. A number supplied by the caller is kept.
            if (entry.Entity is IMayAutoBillNo single == false
                ||string.IsNullOrWhiteSpace(single.BillNo) == false)
                return;

            SerialNoGenerate.SetSerialNo(single);
        }

        protected override void SetDeletionAuditProperties(object entityAsObj, long? userId)
        {
            SaasEntityAuditingHelper.SetDeletionAuditProperties(MultiTenancyConfig, entityAsObj, AbpSession.TenantId, userId, SaasSession.UserName, CurrentUnitOfWorkProvider?.Current?.Filters);
        }

        protected override void SetModificationAuditProperties(object entityAsObj, long? userId)
        {
            SaasEntityAuditingHelper.SetModificationAuditProperties(MultiTenancyConfig, entityAsObj, AbpSession.TenantId, userId, SaasSession.UserName, CurrentUnitOfWorkProvider?.Current?.Filters);
            // Each modification also rewrites the approval fields, after the modification audit
            // fields are set.
            SaasEntityAuditingHelper.SetFullApprovedProperties(MultiTenancyConfig, entityAsObj, AbpSession.TenantId, userId, SaasSession.UserName, CurrentUnitOfWorkProvider?.Current?.Filters);
        }

        protected override Expression<Func<TEntity, bool>> CreateFilterExpression<TEntity>()
        {
            // The base expression can be null when no ABP filter applies; AddSaasFilterExpression
            // handles that case.
            var expression = base.CreateFilterExpression<TEntity>();

            return AddSaasFilterExpression(expression);
        }

        protected override bool ShouldFilterEntity<TEntity>(IMutableEntityType entityType)
        {
            // Returning true for IHasDisabled types makes ABP attach a query filter even to
            // entities that have none of ABP's own filter interfaces.
            return base.ShouldFilterEntity<TEntity>(entityType) || AddSaasShouldFilterEntity<TEntity>(entityType);
        }

        protected virtual Expression<Func<TEntity, bool>> AddSaasFilterExpression<TEntity>(Expression<Func<TEntity, bool>> expression)
            where TEntity : class
        {
            if (typeof(IHasDisabled).IsAssignableFrom(typeof(TEntity)))
            {
                // When HasDisabled is off, the first operand is true and all rows pass. When it is
                // on, rows with IsDisabled set to true are dropped.
                Expression<Func<TEntity, bool>> isActiveFilter = e => !IsHasDisabledFilterEnabled || !((IHasDisabled)e).IsDisabled;
                // With a null base expression this filter stands alone; otherwise the base helper
                // joins the two expressions.
                expression = expression == null ? isActiveFilter : CombineExpressions(expression, isActiveFilter);
            }

            return expression;
        }

        protected virtual bool AddSaasShouldFilterEntity<TEntity>(IMutableEntityType entityType) where TEntity : class
        {
            // Must match the type check in AddSaasFilterExpression, so that a filter is requested
            // exactly for the types that get one.
            if (typeof(IHasDisabled).IsAssignableFrom(typeof(TEntity)))
            {
                return true;
            }

            return false;
        }
    }
}
