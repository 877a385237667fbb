/*
 * Authenticates each incoming message by reading the UserName and Password headers in the Auth
 * namespace and passing them to the validator given at construction. A rejected pair surfaces as
 * the validator's exception; otherwise the incoming policies pass through unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.IdentityModel.Policy;
using System.IdentityModel.Selectors;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace HostUtilities
{
    public class MyServiceAuthenticationManager : ServiceAuthenticationManager
    {
        private UserNamePasswordValidator _myUsernamePasswordValidator;

        public MyServiceAuthenticationManager(UserNamePasswordValidator userNamePasswordValidator)
        {
            _myUsernamePasswordValidator = userNamePasswordValidator;
        }

        public override ReadOnlyCollection<IAuthorizationPolicy> Authenticate(ReadOnlyCollection<IAuthorizationPolicy> authPolicy, Uri listenUri, ref Message message)
        {
            // Headers are read from OperationContext.Current, not from the message parameter.
            // FindHeader returns -1 when a header is absent, and GetHeader then throws.
            int headerIndex = OperationContext.Current.IncomingMessageHeaders.FindHeader("UserName", "Auth");
            string username = OperationContext.Current.IncomingMessageHeaders.GetHeader<string>(headerIndex);
            headerIndex = OperationContext.Current.IncomingMessageHeaders.FindHeader("Password", "Auth");
            string password = OperationContext.Current.IncomingMessageHeaders.GetHeader<string>(headerIndex);
            _myUsernamePasswordValidator.Validate(username, password);
            return authPolicy;
        }
    }
}
