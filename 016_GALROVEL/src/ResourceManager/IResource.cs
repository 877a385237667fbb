/*
 * Describes a resource by type, name and group, comparable for equality and able to report whether
 * it is available.
 */
namespace GALROVEL.ResourceManager {
    using System;

    public interface IResource : IEquatable<IResource> {
        int Type { get; set; }
        
        string Name { get; set; }

        int Group { get; set; }

        bool IsAvalable();
    }
}
