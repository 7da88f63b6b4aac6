/*
 * Handle to one typed, named Unity asset that exposes its load status and object, loads with an
 * optional callback, and can be released.
 */
namespace DalleLio
{
    public interface IResourceReference
    {
        eResourceType Type { get; }

        eResourceStatus Status { get; }

        string Name { get; }

        UnityEngine.Object Reference { get; }

        void Release();

        void Load(ResLoadedHandler callback = null);
    }
}
