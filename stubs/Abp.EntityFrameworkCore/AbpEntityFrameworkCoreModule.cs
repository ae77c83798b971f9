// Stand-in for the Abp.EntityFrameworkCore package, which no registry here serves.
using Abp.Dependency;
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Abp.Modules;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;

namespace Abp.EntityFrameworkCore
{
    public class AbpEntityFrameworkCoreModule : AbpModule
    {
        public override void Initialize()
        {
            IocManager.Register(typeof(IDbContextProvider<>), typeof(SimpleDbContextProvider<>), DependencyLifeStyle.Transient);
        }
    }

    public interface IDbContextProvider<out TDbContext>
    {
        TDbContext GetDbContext();
    }

    /// <summary>
    /// Returns the context injected at construction, unlike ABP's provider, which takes the
    /// DbContext from the current unit of work.
    /// </summary>
    public class SimpleDbContextProvider<TDbContext>(TDbContext dbContext) : IDbContextProvider<TDbContext>
    {
        public TDbContext GetDbContext() => dbContext;
    }
}

namespace Abp.EntityFrameworkCore.Repositories
{
    public class EfCoreRepositoryBase<TDbContext, TEntity, TPrimaryKey>(IDbContextProvider<TDbContext> dbContextProvider) : AbpRepositoryBase<TEntity, TPrimaryKey>
        where TDbContext : DbContext
        where TEntity : class, IEntity<TPrimaryKey>
    {
        public virtual TDbContext Context => dbContextProvider.GetDbContext();

        public virtual DbSet<TEntity> Table => Context.Set<TEntity>();

        public override IQueryable<TEntity> GetAll() => Table;

        public override Task<IQueryable<TEntity>> GetAllAsync() => Task.FromResult(GetAll());

        public override TEntity Insert(TEntity entity) => Table.Add(entity).Entity;

        public override TEntity Update(TEntity entity) => Table.Update(entity).Entity;

        public override void Delete(TEntity entity) => Table.Remove(entity);

        public override void Delete(TPrimaryKey id) => Table.RemoveRange(GetAll().Where(CreateEqualityExpressionForId(id)));
    }
}
