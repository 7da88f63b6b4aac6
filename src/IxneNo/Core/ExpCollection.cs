/*
 * An attribute collection of six values in which indices 1 to 5 hold metal, wood, water, fire and
 * earth. Index 0 has no named property.
 */
using UnityEngine;

namespace IxneNo.Core
{
    public class ExpCollection : AttrCollection
    {
        /// <summary>
        /// 金（角色五行属性）
        /// </summary>
        public double Metal
        {
            get { return Attributes[1]; }
        }

        /// <summary>
        /// 木（角色五行属性）
        /// </summary>
        public double Wood
        {
            get { return Attributes[2]; }
        }

        /// <summary>
        /// 水（角色五行属性）
        /// </summary>
        public double Water
        {
            get { return Attributes[3]; }
        }

        /// <summary>
        /// 火（角色五行属性）
        /// </summary>
        public double Fire
        {
            get { return Attributes[4]; }
        }

        /// <summary>
        /// 土（角色五行属性）
        /// </summary>
        public double Earth
        {
            get { return Attributes[5]; }
        }

        public ExpCollection()
        {
            Attributes = new double[6];
        }

        /// <summary>
        /// The enum value is used directly as the array index, so every eSoulRoot value passed here
        /// must lie between 0 and 5, or the access throws.
        /// </summary>
        public void Update(ZenroNor.eSoulRoot attrName, double value)
        {
            Attributes[(int)attrName] = value;
        }
    }
}
