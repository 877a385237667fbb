/*
 * Supplies a fixed identity string, set once at construction, wherever an identity provider is
 * required.
 */
using DataToBusinessSynthesizer;

namespace BackupService.Managers
{
    public class ServiceUserIdentityProvider : IUserIdentityProvider
    {
        private readonly string _name;

        public ServiceUserIdentityProvider(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Returns the constructor's value unchanged, including null or empty.
        /// </summary>
        public string GetUserIdentity()
        {
            return _name;
        }
    }
}
