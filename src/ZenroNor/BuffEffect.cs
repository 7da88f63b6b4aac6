using DalleLio;

namespace ZenroNor
{
    /// <summary>
    /// This adds no behaviour of its own; its duration and assets come entirely from the base table
    /// settings.
    /// </summary>
    public class BuffEffect : BaseEffect
    {
    }
}
