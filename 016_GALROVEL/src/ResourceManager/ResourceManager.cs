/*
 * Runs a background thread that lets management units act on the resource collections they are
 * queued on. AddRequest queues a unit on each of its collections, adds the unit's priority plus
 * one to each collection's ordinal sum, and signals the semaphore. RemoveRequest and a successful
 * Run undo both. While any unit waits, the consumer makes a pass once a second, visiting
 * collections from highest to lowest ordinal and letting at most one unit per collection run.
 * Changes to the collection list happen under lock(this), which the consumer holds for a whole
 * pass.
 */
namespace GALROVEL.ResourceManager {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Utility;
    using Utility.Collections;

    public class ResourceManager : IResourceManager, IDisposable {
        /// <summary>
        /// Holds every collection that has had a unit added, in the order first seen; a collection
        /// leaves it only when its ordinal throws.
        /// </summary>
        private readonly FastList<IResourceCollection> _dictionary = new FastList<IResourceCollection>();

        private bool _disposed;

        private Thread _thread;

        /// <summary>
        /// Starts at zero, so the consumer blocks in Wait until AddRequest or Dispose adds a count.
        /// </summary>
        private SemaphoreSlim _semaphore;

        public ResourceManager(IEnumerable<Order<IResourceManagementUnit>> orders) {
            _semaphore = new SemaphoreSlim(0);
            _thread = new Thread(Consumer);
            _thread.Start();
        }

        private void Consumer() {
            while (!_disposed) {
                // Checked under the lock that AddRequest holds while it changes the collections.
                bool anyWaiting;
                lock (this)
                    anyWaiting = _dictionary.Any(pair => pair.ResourceManagementUnits.Any());
                if (anyWaiting) {
                    // Each pass that finds work adds a count, so once the work is gone the loop
                    // passes through Wait once per such count before it blocks.
                    _semaphore.Release();
                    List<IResourceCollection> notAvailable = new List<IResourceCollection>();
                    lock (this) {
                        try {
                            // OrderByDescending computes every key before yielding the first
                            // element, so a failing ordinal throws before any collection in this
                            // pass runs, and the wrapper names that collection.
                            foreach (IResourceCollection collection in _dictionary.OrderByDescending(
                                                                            collection => {
                                                                                try {
                                                                                    return collection.GetResourceCollectionOrdinal();
                                                                                } catch (Exception e) {
                                                                                    throw new ResourceCollectionException() {
                                                                                        ResourceCollection = collection,
                                                                                        InnerException = e
                                                                                    };
                                                                                }
                                                                            })) {
                                // A collection is held back if it reports itself unavailable or
                                // shares a resource with one held back earlier in this pass.
                                // Held-back collections are added to notAvailable, so their
                                // NotAvailableResources also hold back later, lower-ordinal
                                // collections.
                                if (collection.IsAvailable() && !notAvailable.Any(
                                        blocked => {
                                            return blocked.NotAvailableResources
                                                          .Any(resource => collection.Resources.Contains(resource));
                                        })) {
                                    foreach (IResourceManagementUnit resourceReleaseable in collection
                                                 .ResourceManagementUnits) {
                                        // A null unit or a false result counts as not run, and the
                                        // next unit is tried.
                                        if (resourceReleaseable?.Run(collection) == true) {
                                            _dictionary.AsParallel().ForAll(pair => {
                                                // Undoes what AddRequest added to the unit's own
                                                // collections: the unit's priority plus one.
                                                if (pair.ResourceManagementUnits.Remove(resourceReleaseable)) {
                                                    pair.ResourceManagementUnitsOrdinals -= resourceReleaseable.Priority;
                                                    pair.ResourceManagementUnitsOrdinals--;
                                                }
                                            });
                                            // At most one unit runs per collection per pass;
                                            // breaking also stops enumerating a list that was just
                                            // changed.
                                            break;
                                        }
                                    }
                                } else {
                                    notAvailable.Add(collection);
                                }
                            }
                        } catch (ResourceCollectionException e) {
                            // ToList copies the units because RemoveRequest removes from the list
                            // being walked; it re-enters the lock this thread already holds, which
                            // Monitor allows.
                            foreach (IResourceManagementUnit resourceManagementUnit in e.ResourceCollection
                                                                                        .ResourceManagementUnits.ToList()) {
                                // Only units whose every collection is the failing one are failed;
                                // units that also wait elsewhere stay queued there.
                                if (resourceManagementUnit.ResourceCollection.All(collection => {
                                        return collection == e.ResourceCollection;
                                    })) {
                                    RemoveRequest(resourceManagementUnit);
                                    resourceManagementUnit.Failed(e.InnerException);
                                }
                            }
                            _dictionary.Remove(e.ResourceCollection);
                        } catch (Exception e) {
                            // Any other error is logged and ends the pass; the next pass starts
                            // after the sleep.
                            Logger.LoggerInstance.Writter.Write(
                                new Exception("Error in Consumer of ResourceManager", e));
                        }
                    }
                    // Sleeps outside the lock, so AddRequest and RemoveRequest can take it between
                    // passes.
                    Thread.Sleep(1000);
                } else {
                    _semaphore.Wait();
                }
            }
        }

        public void UpdateRequest(IResourceManagementUnit managementUnit) {
        }

        public void AddRequest(IResourceManagementUnit resourceManagementUnit) {
            lock (this) {
                bool first = true;
                // The unit is queued on each collection it lists, and each gains Priority + 1;
                // units of priority 2 and 0 bring a sum to 4. Adding the same unit twice queues
                // and counts it twice.
                foreach (IResourceCollection pair in resourceManagementUnit.ResourceCollection) {
                    if (first) {
                        first = false;
                    }
                    if (_dictionary.Contains(pair)) {
                        pair.ResourceManagementUnits.Add(resourceManagementUnit);
                        pair.ResourceManagementUnitsOrdinals += resourceManagementUnit.Priority;
                        pair.ResourceManagementUnitsOrdinals += 1;
                    } else {
                        _dictionary.Add(pair);
                        pair.ResourceManagementUnits.Add(resourceManagementUnit);
                        pair.ResourceManagementUnitsOrdinals += resourceManagementUnit.Priority;
                        pair.ResourceManagementUnitsOrdinals += 1;
                    }
                }
                // Wakes the consumer if it is blocked in Wait.
                _semaphore.Release();
            }
        }

        public bool RemoveRequest(IResourceManagementUnit ordinalAware) {
            bool found = false;
            lock (this) {
                // Removes only the first occurrence in each collection and subtracts that unit's
                // Priority + 1; the result is true if any collection held it.
                _dictionary.AsParallel().ForAll(pair => {
                    int index = pair.ResourceManagementUnits.IndexOf(ordinalAware);
                    if (index != -1) {
                        pair.ResourceManagementUnitsOrdinals -= pair.ResourceManagementUnits[index].Priority;
                        pair.ResourceManagementUnits.RemoveAt(index);
                        pair.ResourceManagementUnitsOrdinals -= 1;
                        found = true;
                    }
                });
                return found;
            }
        }

        public void Release(IResourceManagementUnit resourceManagementUnit) {
        }

        public void Dispose() {
            // The loop checks the flag at its top; the release wakes a blocked consumer so it sees
            // it, while a pass already running finishes first.
            _disposed = true;
            _semaphore.Release();
        }

        class ResourceCollectionException : Exception {
            public IResourceCollection ResourceCollection { get; set; }
            /// <summary>
            /// new hides the read-only base InnerException so the object initializer can set it;
            /// the base property stays null, and the consumer reads this one.
            /// </summary>
            public new Exception       InnerException     { get; set; }
        }
    }
}
