/*
 * Something that is given a resource manager and can be started and stopped.
 */
namespace GALROVEL.ResourceManager {
    public interface IResourceManagerUser {
        IResourceManager ResourceManager { get; set; }

        void Start();

        void Stop();
    }
}
