/*
 * A last modifier user name that SaasEntityAuditingHelper overwrites on every modification.
 */
namespace Saas.Domain.Entities.Auditing
{
    public interface IHasLastModifierUserName
    {
        string LastModifierUserName { get; set; }
    }
}
