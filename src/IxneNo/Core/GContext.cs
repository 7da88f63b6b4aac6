/*
 * Provides one global context, taken from the pool with a new GUID when the class is first used.
 */
namespace IxneNo.Core
{
    public class GContext : BaseContext
    {
        public static readonly GContext I = Create<GContext>();
    }
}
