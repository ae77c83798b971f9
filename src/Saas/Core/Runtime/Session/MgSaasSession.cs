/*
 * Reads the user name from the Name claim of the current principal. It gives null when there is no
 * principal or no such claim.
 */
using Abp.Dependency;
using Abp.Runtime.Session;
using System.Security.Claims;

namespace Saas.Runtime.Session
{
    public class MgSaasSession(IPrincipalAccessor principalAccessor) : IMgSaasSession, ISingletonDependency
    {
        public string UserName => principalAccessor.Principal?.FindFirst(ClaimTypes.Name)?.Value;
    }
}
