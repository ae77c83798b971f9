/*
 * Registers this assembly's classes with ABP by convention, so its singletons, such as the bill
 * number generator, can be resolved.
 */
using Abp.Modules;
using Abp.Reflection.Extensions;

namespace Saas
{
    public class SaasModule : AbpModule
    {
        public override void Initialize()
        {
            IocManager.RegisterAssemblyByConvention(typeof(SaasModule).GetAssembly());
        }
    }
}
