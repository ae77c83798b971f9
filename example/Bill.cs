/*
 * A sample tenant-owned, fully audited bill entity that implements each Saas marker interface, so
 * code run at save time can stamp its date, number, user names and approval fields.
 */
using Abp.Domain.Entities;
using Abp.Domain.Entities.Auditing;
using Saas.Dapper.Entities;
using Saas.Domain.Entities.Auditing;
using Saas.Entities;
using System;

namespace Example
{
    public class Bill : FullAuditedEntity, IMustHaveTenant, IHasBillDate, IMayAutoBillNo, IHasDisabled, IHasCreatorUserName, IHasLastModifierUserName, IHasDeleterUserName, IApproved
    {
        public int TenantId { get; set; }
        /// <summary>
        /// The tests expect saving to drop the time part of this value.
        /// </summary>
        public DateTime BillDate { get; set; }
        public string BillNo { get; set; }
        public bool IsDisabled { get; set; }
        public string CreatorUserName { get; set; }
        public string LastModifierUserName { get; set; }
        public string DeleterUserName { get; set; }
        public long? ApproverUserId { get; set; }
        public bool ApproveState { get; set; }
    }
}
