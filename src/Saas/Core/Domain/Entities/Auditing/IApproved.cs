/*
 * Approval fields that SaasEntityAuditingHelper sets when their matching data filters are on.
 */
namespace Saas.Domain.Entities.Auditing
{
    public interface IApproved
    {
        long? ApproverUserId { get; set; }

        bool ApproveState { get; set; }
    }
}
