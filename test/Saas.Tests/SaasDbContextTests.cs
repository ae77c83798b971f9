/*
 * Checks what saving a bill stamps. Each test runs on its own IoC container, with user 7 named
 * alice signed in and a unit of work already begun. Bills go through the repository and are saved
 * on its context. The tests then change data filters or the tenant on the current unit of work and
 * compare the stamped fields as tuples.
 */
using Abp;
using Abp.Dependency;
using Abp.Domain.Uow;
using Abp.Runtime.Security;
using Example;
using Microsoft.EntityFrameworkCore;
using Mirero.EntityFrameworkCore.Mirero.EntityFrameworkCore;
using System;
using System.Security.Claims;
using System.Threading;
using Xunit;

namespace Saas.Tests
{
    public class SaasDbContextTests
    {
        /// <summary>
        /// A fixed value with a nonzero time of day, so the tests can see the time being dropped.
        /// </summary>
        private static readonly DateTime Afternoon = new(2023, 5, 14, 16, 30, 0);
        private readonly IocManager _iocManager = new();
        private readonly BillRepository _repository;

        public SaasDbContextTests()
        {
            Thread.CurrentPrincipal = new ClaimsPrincipal(new ClaimsIdentity([new Claim(AbpClaimTypes.UserId, "7"), new Claim(ClaimTypes.Name, "alice")]));
            // Bootstrapping into this instance's own container rather than the global one keeps
            // each test's singletons and Guid-named store apart, so the bill serial starts fresh.
            AbpBootstrapper.Create<ExampleModule>(o => o.IocManager = _iocManager).Initialize();
            // The unit of work must exist before any Save, because the filters and the tenant that
            // the tests change live on it.
            _iocManager.Resolve<IUnitOfWorkManager>().Begin();
            _repository = _iocManager.Resolve<BillRepository>();
        }

        /// <summary>
        /// Insert only tracks the bill and SaveChanges does the stamping; the same object is
        /// returned so its stamped fields can be read.
        /// </summary>
        private Bill Save(Bill bill)
        {
            _repository.Insert(bill);
            _repository.Context.SaveChanges();
            return bill;
        }

        [Fact]
        public void Insert_stamps_bill()
        {
            var bill = Save(new Bill { BillDate = Afternoon });
            // A preset BillNo is expected to survive saving rather than being replaced.
            Assert.Equal("B1", Save(new Bill { BillNo = "B1" }).BillNo);
            // The expected values are: time dropped, today's yyyyMMdd followed by serial 0001,
            // tenant 1, creator and approver 7 from the claim, name alice, and approved.
            Assert.Equal((Afternoon.Date, $"{DateTime.Now:yyyyMMdd}0001", 1, 7L, "alice", 7L, true),
                (bill.BillDate, bill.BillNo, bill.TenantId, bill.CreatorUserId, bill.CreatorUserName, bill.ApproverUserId, bill.ApproveState));
        }

        [Fact]
        public void Approval_filters_off_leave_fields()
        {
            // With both approval filters off, SetFullApprovedProperties writes neither field, so
            // they keep their defaults.
            _repository.UnitOfWorkManager.Current.DisableFilter("ApproverUserId", "ApproveState");
            var bill = Save(new Bill());
            Assert.Equal((null, false), (bill.ApproverUserId, bill.ApproveState));
        }

        [Fact]
        public void Insert_without_tenant_throws()
        {
            // With no tenant on the unit of work, saving an IMustHaveTenant bill is expected to
            // throw.
            _repository.UnitOfWorkManager.Current.SetTenantId(null);
            Assert.Throws<AbpException>(() => Save(new Bill()));
        }

        [Fact]
        public void Modify_and_delete_stamp_names()
        {
            var bill = Save(new Bill());
            bill.BillNo = "B2";
            _repository.Context.SaveChanges();
            // The change to BillNo made the previous save a modification. This delete is expected
            // to become a soft delete, so the object keeps its stamps while the soft-delete filter
            // hides it from GetAll.
            _repository.Delete(bill);
            _repository.Context.SaveChanges();
            Assert.Equal(("alice", true, "alice"), (bill.LastModifierUserName, bill.IsDeleted, bill.DeleterUserName));
            Assert.Empty(_repository.GetAll());
        }

        [Fact]
        public void HasDisabled_filter_hides_when_enabled()
        {
            // A disabled bill stays visible until HasDisabled is enabled on the current unit of
            // work.
            Save(new Bill { IsDisabled = true });
            Assert.Single(_repository.GetAll());
            _repository.UnitOfWorkManager.Current.EnableFilter("HasDisabled");
            Assert.Empty(_repository.GetAll());
        }

        [Fact]
        public void MireroDbContext_stamps_id_only()
        {
            // The nested context is registered only here. It is expected to stamp the creator id
            // and drop the time, but to set neither the user name nor the bill number.
            _iocManager.Register<MireroBillDbContext>();
            var context = _iocManager.Resolve<MireroBillDbContext>();
            var bill = context.Add(new Bill { BillDate = Afternoon }).Entity;
            context.SaveChanges();
            Assert.Equal((Afternoon.Date, 7L, null, null), (bill.BillDate, bill.CreatorUserId, bill.CreatorUserName, bill.BillNo));
        }

        /// <summary>
        /// A context over a fixed-name in-memory store that does not derive from the Saas base.
        /// </summary>
        public class MireroBillDbContext() : MireroDbContext(new DbContextOptionsBuilder().UseInMemoryDatabase("mirero").Options)
        {
            public DbSet<Bill> Bills { get; set; }
        }
    }
}
