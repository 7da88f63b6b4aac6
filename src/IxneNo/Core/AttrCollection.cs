/*
 * Base class for a fixed-length array of double values addressed by integer index. Subclasses
 * create the array, and FightAttribute keeps one instance for base values and one for final
 * values.
 */
namespace IxneNo.Core
{
    public abstract class AttrCollection
    {
        /// <summary>
        /// 数值
        /// </summary>
        public double[] Attributes { get; protected set; }

        public void Update(int id, double value)
        {
            Attributes[id] = value;
        }

        /// <summary>
        /// 重置基础属性
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < Attributes.Length; i++)
            {
                Attributes[i] = 0;
            }
        }

        /// <summary>
        /// Copies as many values as this collection holds, so the source must be at least that
        /// long. A null source leaves the values unchanged.
        /// </summary>
        public void Copy(double[] attributes)
        {
            if (attributes != null)
            {
                for (int i = 0; i < Attributes.Length; i++)
                {
                    Attributes[i] = attributes[i];
                }
            }
        }

        public void Add(double[] attributes)
        {
            if (attributes != null)
            {
                for (int i = 0; i < Attributes.Length; i++)
                {
                    Attributes[i] += attributes[i];
                }
            }
        }
    }
}
