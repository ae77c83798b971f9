/*
 * An EF Core context for bills, built on SaasDbContext, that exposes a single Bills table.
 */
using Microsoft.EntityFrameworkCore;
using Saas.EntityFrameworkCore;

namespace Example
{
    public class BillDbContext(DbContextOptions<BillDbContext> options) : SaasDbContext<BillDbContext>(options)
    {
        public DbSet<Bill> Bills { get; set; }
    }
}
