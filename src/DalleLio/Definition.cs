/*
 * Declares shared enums for input, notices and resource loading, plus the callback type that a
 * resource load hands its loaded Unity object to.
 */
namespace DalleLio
{
    /// <summary>
    /// Receives the loaded object; IResourceReference.Load takes one of these as an optional
    /// callback.
    /// </summary>
    public delegate void ResLoadedHandler(UnityEngine.Object res);

    /// <summary>
    /// Values match Unity's mouse button indices, 0 left, 1 right, 2 middle.
    /// </summary>
    internal enum eMouseButton : int
    {
        LButton = 0,
        MButton = 2,
        RButton = 1,
    }

    public enum eKeyCodeState
    {
        None = 0,
        Left,
        Right,
        Forward,
        Back,
        Attack1,
        Attack2,
        Attack3,
    }

    public enum eNoticeType
    {
        Normal,
        Small,
    }

    public enum eResourceStatus
    {
        /// <summary>
        /// A resource moves from None to Loading to Loaded.
        /// </summary>
        None = 0,
        Loading,
        Loaded,
    }

    public enum eResourceType
    {
        None = 0,
        Scene,
        Prefab,
        Atlas,
        Texture,
        Material,
        TextAsset,
        AudioMixer,
        SoundClip,
        MusicClip,
        AnimationClip,
    }
}
