/*
 * A repository for Bill with int keys that reaches BillDbContext through the injected context
 * provider.
 */
using Abp.EntityFrameworkCore;
using Saas.EntityFrameworkCore.Repositories;

namespace Example
{
    public class BillRepository(IDbContextProvider<BillDbContext> dbContextProvider)
        : SaasRepositoryBase<BillDbContext, Bill, int>(dbContextProvider)
    {
    }
}
