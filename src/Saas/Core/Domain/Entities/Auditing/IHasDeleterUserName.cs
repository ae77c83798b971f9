namespace Saas.Domain.Entities.Auditing
{
    /// <summary>
    /// A deleter user name that SaasEntityAuditingHelper fills on delete, if it is still null.
    /// </summary>
    public interface IHasDeleterUserName
    {
        string DeleterUserName { get; set; }
    }
}
