/*
 * Holds a set of small integers as the bits of one int: AddValue, RemoveValue and ContainsValue
 * take bit positions 0 to 31, while the States methods take raw masks.
 */
namespace IxneNo.Core
{
    public class BitMask
    {
        public int States { get; private set; }

        public BitMask(int states = 0)
        {
            States = states;
        }

        public void Reset(int states = 0)
        {
            States = states;
        }

        public void AddValue(int value)
        {
            AddStates(1 << value);
        }

        public void RemoveValue(int value)
        {
            RemoveStates(1 << value);
        }

        public bool ContainsValue(int value)
        {
            return Contains(1 << value);
        }

        public void AddStates(int states)
        {
            States |= states;
        }

        public void RemoveStates(int states)
        {
            States &= ~states;
        }

        /// <summary>
        /// True when any bit of states is set: States 0b0101 contains 0b0110 but not 0b1010.
        /// </summary>
        public bool Contains(int states)
        {
            // Not "> 0": bit 31 makes the masked value negative.
            return (States & states) != 0;
        }
    }
}
