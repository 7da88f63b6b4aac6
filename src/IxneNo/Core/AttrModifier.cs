/*
 * A pooled attribute modifier. Create takes an instance from GPool and sets which attribute it
 * targets, the amount and the mode, and Modify applies that change to a running value.
 * FightAttribute.UpdateAttributes calls Modify once per modifier, passing the current final value
 * and the base value of the same attribute. Recycle marks the instance inactive and pushes it back
 * to the pool.
 */
using ZenroNor;

namespace IxneNo.Core
{
    public class AttrModifier
    {
        public ZenroNor.eAttrModifyMode Mode { get; private set; }

        public int AttrName { get; private set; }

        public double AttrValue { get; private set; }

        public bool Inactive { get; private set; }//标记，表示这个修改器失效

        public static AttrModifier Create(int attrName, double attrValue, eAttrModifyMode mode = eAttrModifyMode.Increase)
        {
            // A pooled instance keeps the fields from its previous use, so all four are set here,
            // including clearing Inactive.
            AttrModifier modifier = GPool.I.Pop<AttrModifier>();
            modifier.Mode = mode;
            modifier.AttrName = attrName;
            modifier.AttrValue = attrValue;
            modifier.Inactive = false;
            return modifier;
        }

        /// <summary>
        /// 设置属性值
        /// </summary>
        public void SetValue(double value)
        {
            AttrValue = value;
        }

        public void Recycle()
        {
            Inactive = true;
            GPool.I.Push(this);
        }

        /// <summary>
        /// 根据修改模式计算修改后的值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="baseValue"></param>
        /// <returns></returns>
        public double Modify(double value, double baseValue)
        {
            // An inactive modifier passes the value through unchanged, so a recycled one still
            // held in a list has no effect.
            if (Inactive) return value;

            if (Mode == eAttrModifyMode.Increase || Mode == eAttrModifyMode.BaseOffset)
            {
                return value + AttrValue;
            }
            else if (Mode == eAttrModifyMode.Decrease)
            {
                return value - AttrValue;
            }
            else if (Mode == eAttrModifyMode.PerIncrease || Mode == eAttrModifyMode.BaseRatio)
            {
                // The percent modes scale the base value, not the running one. With base 100,
                // running 130 and AttrValue 0.1, the result is 130 + 10 = 140.
                return value + AttrValue * baseValue;
            }
            else if (Mode == eAttrModifyMode.PerDecrease)
            {
                return value - AttrValue * baseValue;
            }
            else if (Mode == eAttrModifyMode.Cover)
            {
                return AttrValue;
            }
            else if (Mode == eAttrModifyMode.Multiply)
            {
                return value * AttrValue;
            }
            else if (Mode == eAttrModifyMode.Max)
            {
                return value > AttrValue ? value : AttrValue;
            }
            else if (Mode == eAttrModifyMode.Min)
            {
                return value < AttrValue ? value : AttrValue;
            }
            // Any mode not handled above leaves the value unchanged.
            return value;
        }
    }
}
