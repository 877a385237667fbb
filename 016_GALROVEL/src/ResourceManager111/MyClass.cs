/*
 * Keeps, for each resource, an ordered list of the units waiting on it; adding or removing a unit
 * updates the list of every resource the unit names.
 */
namespace GALROVEL.ResourceManager111 {
    using System.Collections.Generic;
    using Utility.Collections;

    internal class MyClass : IResourceManager3 {
        /// <summary>
        /// Keyed by the resource itself, so lookups use IResource equality and hash codes.
        /// </summary>
        private Dictionary<IResource, OrderedFastList<IResourceManagementUnit>> _dictionary = new Dictionary<IResource, OrderedFastList<IResourceManagementUnit>>();

        public MyClass() {
        }

        private void Consumer() {

        }

        public void ResourceAvailabilityChanged(IResource resource) {
        }

        internal void JobDone(IResourceManagementUnit resourceManagementUnit) {
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for a resource that has no entry, so every
        /// resource a unit names must already be a key.
        /// </summary>
        public void AddRequest(IResourceManagementUnit resourceManagementUnit) {
            foreach (IResource resource in resourceManagementUnit.Resources) {
                _dictionary[resource].Add(resourceManagementUnit);
            }
        }
  
        /// <summary>
        /// Same precondition as AddRequest: each named resource must already have an entry.
        /// </summary>
        public void RemoveRequest(IResourceManagementUnit resourceManagementUnit) {
            foreach (IResource resource in resourceManagementUnit.Resources) {
                _dictionary[resource].Remove(resourceManagementUnit);
            }
        }
    }
}
