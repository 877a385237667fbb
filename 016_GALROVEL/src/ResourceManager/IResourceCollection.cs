/*
 * A set of resources requested together, the subset currently unavailable, an ordinal that sets
 * its scheduling rank, and the ordered units waiting on it.
 */
namespace GALROVEL.ResourceManager {
    using System.Collections.Generic;
    using Utility.Collections;

    public interface IResourceCollection {
        HashSet<IResource> Resources { get; }

        HashSet<IResource> NotAvailableResources { get; }

        int GetResourceCollectionOrdinal();

        bool IsAvailable();

        /// <summary>
        /// ResourceManager keeps this as the sum of Priority plus one for each unit queued here.
        /// </summary>
        int ResourceManagementUnitsOrdinals { get; set; }

        OrderedFastList<IResourceManagementUnit> ResourceManagementUnits { get; }
    }
}
