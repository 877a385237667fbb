/*
 * A counted resource with total and free amounts, its own id, a link back to its manager and the
 * units queued on it.
 */
namespace GALROVEL.ResourceManager111 {
    using System;
    using Utility.Collections;

    public interface IResource : IEquatable<IResource> {
        IResourceManager3 ResourceManager { get; set; }

        int Type { get; set; }

        string Name { get; set; }

        int Group { get; set; }

        int TotalCount { get; set; }
        
        int CurrentFree { get; set; }
        
        long Id { get; set; }
        
        OrderedFastList<IResourceManagementUnit> ResourceManagementUnits { get; set; }
    }
}
