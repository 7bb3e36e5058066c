/*
 * Stores one on/off value per EntityFlag in a 19-bit array indexed by the flag's integer value;
 * every flag starts false.
 */
using System.Collections;

namespace _Core
{
    public class EntityFlagContainer
    {
        BitArray state = new BitArray(19, false);

        public EntityFlagContainer()
        {
            Clear();
        }

        /// <summary>
        /// A flag value outside 0–18 makes the BitArray indexer throw.
        /// </summary>
        public bool Get(EntityFlag f)
        {
            return state[(int)f];
        }

        public void Set(EntityFlag f, bool b)
        {
            state[(int)f] = b;
        }

        public void Clear()
        {
            state.SetAll(false);
        }
    }
}
