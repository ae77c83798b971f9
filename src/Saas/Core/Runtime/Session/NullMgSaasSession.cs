/*
 * A shared session that always reports no user name.
 */
namespace Saas.Runtime.Session
{
    public class NullMgSaasSession : IMgSaasSession
    {
        public static NullMgSaasSession Instance { get; } = new();

        public string UserName => null;
    }
}
