/*
 * Entity creator for players, adding nothing to EntityCreator.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class PlayerCreator : EntityCreator
    {
    }
}
