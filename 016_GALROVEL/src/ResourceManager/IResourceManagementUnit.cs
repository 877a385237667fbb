/*
 * A request that can be served by any of several resource collections; the manager runs it against
 * one and reports back if that fails.
 */
namespace GALROVEL.ResourceManager {
    using System;
    using System.Collections.Generic;

    public interface IResourceManagementUnit {
        long Id { get; set; }

        /// <summary>
        /// A true result tells the manager the unit started, so it is dropped from every queue.
        /// </summary>
        bool Run(IResourceCollection releaseable);

        int Priority { get; }

        List<IResourceCollection> ResourceCollection { get; }

        IResourceCollection ChosenResourceCollection { get; }
        
        void Failed(Exception exception);
    }
}
