/*
 * EF Core context base on AbpDbContext that, for each added entity implementing IHasBillDate,
 * truncates BillDate to its date before ABP's own add handling runs; creation auditing is passed
 * straight to the base class.
 */
using Abp.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Saas.Dapper.Entities;
using Saas.Runtime.Session;

namespace Mirero.EntityFrameworkCore.Mirero.EntityFrameworkCore
{
    public abstract class MireroDbContext: AbpDbContext
    {
        protected MireroDbContext(DbContextOptions options): base(options)
        {
        }

        protected override void ApplyAbpConceptsForAddedEntity(EntityEntry entry, long? userId, Abp.Events.Bus.Entities.EntityChangeReport changeReport)
        {
            // Date keeps the day and drops the time, so a value at 14:30 is stored as midnight of
            // the same day.
            if (entry.Entity is IHasBillDate model)
                model.BillDate = model.BillDate.Date;
            

            base.ApplyAbpConceptsForAddedEntity(entry, userId, changeReport);
        }


        protected override void SetCreationAuditProperties(object entityAsObj, long? userId)
        {
            base.SetCreationAuditProperties(entityAsObj, userId);

        }
    }
}
