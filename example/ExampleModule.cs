/*
 * Wires the sample into ABP: every BillDbContext is built from one shared in-memory options
 * instance, and the other classes in the assembly register by convention.
 */
using Abp.Modules;
using Abp.Reflection.Extensions;
using Castle.MicroKernel.Registration;
using Microsoft.EntityFrameworkCore;
using Mirero.EntityFrameworkCore;
using System;

namespace Example
{
    [DependsOn(typeof(MireroEntityFrameworkCoreModule))]
    public class ExampleModule : AbpModule
    {
        public override void Initialize()
        {
            // The Guid name gives each module start its own empty store. Transient contexts are
            // new on each resolve but share that store through the single options instance.
            IocManager.IocContainer.Register(
                Component.For<DbContextOptions<BillDbContext>>().Instance(new DbContextOptionsBuilder<BillDbContext>().UseInMemoryDatabase(Guid.NewGuid().ToString()).Options),
                Component.For<BillDbContext>().LifestyleTransient());
            IocManager.RegisterAssemblyByConvention(typeof(ExampleModule).GetAssembly());
        }
    }
}
