/*
 * Hosting starts in the constructor, where the receiver and validator are handed to
 * ServiceProvider, and it ends in Dispose. Each incoming call is fanned out over a copy of
 * Notified taken under a lock on that list.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Selectors;
using System.ServiceModel;
using BrinoDor;
using HostUtilities;

namespace QueryManagerCacheAndNotification
{
    /// <summary>
    /// Client end of the data service's notifications: serves the notification contract at the
    /// client address that the client's connection hands the server, accepts only calls carrying
    /// the session's user and password, and passes each call on to every receiver in Notified.
    /// </summary>
    public class DataServiceNotificator : IDisposable
    {
        private readonly ServiceProvider _serviceProvider = new ServiceProvider();

        public DataServiceNotificator(string user, string pass, string clientAddress, string certificationSerial)
        {
            _serviceProvider.Service(clientAddress, new Receiver(this), new SessionValidator(user, pass), certificationSerial);
        }

        /// <summary>
        /// Receivers copies this list under a lock on it, so code that changes it should take the
        /// same lock.
        /// </summary>
        public List<BrinoDor.DataServiceNotificatorInterface> Notified { get; } = new List<BrinoDor.DataServiceNotificatorInterface>();

        private BrinoDor.DataServiceNotificatorInterface[] Receivers()
        {
            // A snapshot, so adding or removing receivers while notifications are passed on cannot
            // break the enumeration; each call uses the list as it was when it started.
            lock (Notified)
                return Notified.ToArray();
        }

        public void Dispose()
        {
            _serviceProvider.Dispose();
        }

        /// <summary>
        /// One instance takes calls on several threads at once without a synchronization context,
        /// so the receivers in Notified can be called concurrently.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
        private class Receiver : BrinoDor.DataServiceNotificatorInterface
        {
            private readonly DataServiceNotificator _owner;

            public Receiver(DataServiceNotificator owner)
            {
                _owner = owner;
            }

            public void onEntityAdded(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
            {
                // Receivers are called in list order; an exception from one ends the loop, and
                // those after it miss that call.
                foreach (var receiver in _owner.Receivers())
                    receiver.onEntityAdded(key, typeOfValue, userUniqueIdentifier);
            }

            public void onEntityDeleted(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
            {
                foreach (var receiver in _owner.Receivers())
                    receiver.onEntityDeleted(key, typeOfValue, userUniqueIdentifier);
            }

            public void onEntityChanged(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
            {
                foreach (var receiver in _owner.Receivers())
                    receiver.onEntityChanged(key, typeOfValue, userUniqueIdentifier);
            }

            public void onEntityMaterialized(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
            {
                foreach (var receiver in _owner.Receivers())
                    receiver.onEntityMaterialized(key, typeOfValue, userUniqueIdentifier);
            }
        }

        private class SessionValidator : UserNamePasswordValidator
        {
            private readonly string _user;
            private readonly string _pass;

            public SessionValidator(string user, string pass)
            {
                _user = user;
                _pass = pass;
            }

            public override void Validate(string userName, string password)
            {
                // Both values must match exactly, case-sensitively; any mismatch is refused with a
                // FaultException.
                if (userName != _user || password != _pass)
                    throw new FaultException("authentication failed");
            }
        }
    }
}
