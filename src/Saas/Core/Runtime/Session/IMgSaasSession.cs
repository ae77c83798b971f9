/*
 * Exposes the current user's name, or null when there is none.
 */
namespace Saas.Runtime.Session
{
    public interface IMgSaasSession
    {
        string UserName { get; }
    }
}
