/*
 * Authorization manager that grants every operation: each CheckAccess overload and CheckAccessCore
 * return true without looking at the context or message.
 */
using System.Collections.ObjectModel;
using System.IdentityModel.Policy;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace HostUtilities
{
    public class MyServiceAuthorizationManager : ServiceAuthorizationManager
    {
        public MyServiceAuthorizationManager() : base()
        {
        }
        public override bool CheckAccess(OperationContext operationContext)
        {
            return true;
        }

        public override bool CheckAccess(OperationContext operationContext, ref Message message)
        {
            return true;
        }

        protected override bool CheckAccessCore(OperationContext operationContext)
        {
            return true;
        }
        /// <summary>
        /// Yields null in place of a policy collection; none of the CheckAccess overrides here call
        /// it.
        /// </summary>
        protected override ReadOnlyCollection<IAuthorizationPolicy> GetAuthorizationPolicies(OperationContext operationContext)
        {
            return null;
        }
    }
}
