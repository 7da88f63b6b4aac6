namespace IxneNo.Core
{
    /// <summary>
    /// Socket connection states, with None at 0 before any connection attempt.
    /// </summary>
    public enum eSocketStatus
    {
        None,
        Connecting,
        Connected,
        Disconnected,
    }
}
