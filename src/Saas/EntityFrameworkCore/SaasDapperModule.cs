/*
 * Registers this assembly's classes with ABP by convention when the module initializes.
 */
using Abp.Modules;
using Abp.Reflection.Extensions;

namespace Saas.EntityFrameworkCore
{
    public class SaasDapperModule : AbpModule
    {
        public override void Initialize()
        {
            IocManager.RegisterAssemblyByConvention(typeof(SaasDapperModule).GetAssembly());
        }
    }
}
