/*
 * A creator user name that SaasEntityAuditingHelper fills once, while it is still null.
 */
namespace Saas.Domain.Entities.Auditing
{
    public interface IHasCreatorUserName
    {
        string CreatorUserName { get; set; }
    }
}
