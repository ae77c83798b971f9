/*
 * Names of the data filters that switch on approval stamping in SaasEntityAuditingHelper.
 */
namespace Saas.Configuration
{
    public static class SaasDataFilters
    {
        public const string ApproverUserId = "ApproverUserId";
        public const string ApproveState = "ApproveState";
    }
}
