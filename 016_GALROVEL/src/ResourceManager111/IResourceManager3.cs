/*
 * Manager contract for counted resources: queue or withdraw units and be told when a resource's
 * availability changes.
 */
namespace GALROVEL.ResourceManager111 {
    public interface IResourceManager3 {
        void ResourceAvailabilityChanged(IResource resource);

        void AddRequest(IResourceManagementUnit resourceManagementUnit);

        void RemoveRequest(IResourceManagementUnit resourceManagementUnit);
    }
}
