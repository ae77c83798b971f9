/*
 * Abstract EF Core repository base for Saas entities that adds nothing to ABP's
 * EfCoreRepositoryBase. It forwards the DbContext provider, giving derived repositories one shared
 * base type.
 */
using Abp.Domain.Entities;
using Abp.EntityFrameworkCore;
using Abp.EntityFrameworkCore.Repositories;
using Microsoft.EntityFrameworkCore;

namespace Saas.EntityFrameworkCore.Repositories
{
    public abstract class SaasRepositoryBase<TDbContext, TEntity, TPrimaryKey>
        : EfCoreRepositoryBase<TDbContext, TEntity, TPrimaryKey>
        where TDbContext : DbContext
        where TEntity : class, IEntity<TPrimaryKey>

    {
        protected SaasRepositoryBase(IDbContextProvider<TDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }
    }
}
