/*
 * Lets callers queue and withdraw resource management units and report that a unit has released
 * its resources.
 */
namespace GALROVEL.ResourceManager {
    using Utility.Collections;

    public interface IResourceManager {
        void Release(IResourceManagementUnit resourceManagementUnit);
        bool RemoveRequest(IResourceManagementUnit ordinalAware);
        void AddRequest(IResourceManagementUnit resourceManagementUnit);
    }
}
