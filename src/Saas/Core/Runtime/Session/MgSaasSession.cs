using Abp.Dependency;
using Abp.Runtime.Session;
using System.Security.Claims;

namespace Saas.Runtime.Session
{
    public class MgSaasSession : IMgSaasSession, ISingletonDependency
    {
        private readonly IPrincipalAccessor _principalAccessor;

        public MgSaasSession(IPrincipalAccessor principalAccessor)
        {
            _principalAccessor = principalAccessor;
        }

        public string UserName => _principalAccessor.Principal?.FindFirst(ClaimTypes.Name)?.Value;
    }
}
