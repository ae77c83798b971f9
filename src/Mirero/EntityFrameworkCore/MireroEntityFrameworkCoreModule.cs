/*
 * ABP module that depends on the Saas, ABP EF Core and Saas Dapper modules. In PreInitialize it
 * registers three unit-of-work data filter names with default states. In Initialize it registers
 * this assembly's types by convention.
 */
using Abp.EntityFrameworkCore;
using Abp.Modules;
using Abp.Reflection.Extensions;
using Saas;
using Saas.EntityFrameworkCore;
using System.Data.Common;

namespace Mirero.EntityFrameworkCore
{
    [DependsOn(
        typeof(SaasModule),
        typeof(AbpEntityFrameworkCoreModule),
        typeof(SaasDapperModule))]
    public class MireroEntityFrameworkCoreModule : AbpModule
    {

        public override void Initialize()
        {
            IocManager.RegisterAssemblyByConvention(typeof(MireroEntityFrameworkCoreModule).GetAssembly());
        }
        public override void PreInitialize()
        {
            AddSaasUnitOfWorkAuditFieldConfiguration();
            AddSaasUnitOfWorkFilters();
        }
        // 设置审核字段的配置项
        private void AddSaasUnitOfWorkAuditFieldConfiguration()
        {
            // ApproverUserId and ApproveState are registered enabled by default for every unit of
            // work.
            Configuration.UnitOfWork.RegisterFilter("ApproverUserId", true);
            Configuration.UnitOfWork.RegisterFilter("ApproveState", true);
        }
        private void AddSaasUnitOfWorkFilters()
        {
            // HasDisabled starts disabled, so the IsDisabled query filter in SaasDbContext lets
            // disabled rows through until a unit of work enables it.
            Configuration.UnitOfWork.RegisterFilter("HasDisabled", false);
        }
    }
}
