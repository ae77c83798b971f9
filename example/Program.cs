/*
 * Runs the sample: it signs in user 7 named alice, starts ABP and a unit of work, and inserts one
 * bill per argument. It then prints every bill, and prints the bill numbers again with the
 * HasDisabled filter on.
 */
using Abp;
using Abp.Dependency;
using Abp.Domain.Uow;
using Abp.Runtime.Security;
using Example;
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading;

Thread.CurrentPrincipal = new ClaimsPrincipal(new ClaimsIdentity([new Claim(AbpClaimTypes.UserId, "7"), new Claim(ClaimTypes.Name, "alice")]));
AbpBootstrapper.Create<ExampleModule>().Initialize();
var repository = IocManager.Instance.Resolve<BillRepository>();
var unitOfWorkManager = IocManager.Instance.Resolve<IUnitOfWorkManager>();
unitOfWorkManager.Begin();
foreach (var arg in args)
    repository.Insert(new Bill { BillDate = DateTime.Parse(arg.TrimEnd('!')), IsDisabled = arg.EndsWith('!') });
// Tenant, audit and number fields are stamped during SaveChanges, so they are printed only after
// this call.
repository.Context.SaveChanges();
foreach (var b in repository.GetAll())
    Console.WriteLine($"{b.BillNo} {b.BillDate:yyyy-MM-dd HH:mm} tenant {b.TenantId} creator {b.CreatorUserId} {b.CreatorUserName} approver {b.ApproverUserId} {b.ApproveState} disabled {b.IsDisabled}");
unitOfWorkManager.Current.EnableFilter("HasDisabled");
Console.WriteLine("HasDisabled on: " + string.Join(" ", repository.GetAll().Select(b => b.BillNo)));
