/*
 * A request that names the resources it needs, can be marked active, and runs against a manager.
 */
namespace GALROVEL.ResourceManager111 {
    using Utility.Collections;

    public interface IResourceManagementUnit   {
        bool IsActive { get; set; }

        long Id { get; set; }

        bool Run(IResourceManager3 releaseable);

        FastList<IResource> Resources { get; }
    }
}
