/*
 * Keeps two attribute collections for one fighter: Base, which is set directly, and Final, which
 * is computed from Base by applying every modifier in order. Adding or removing a modifier, or
 * replacing the base, only sets Changed. Final is recomputed when UpdateAttributes runs, so
 * GetFinalAttribute returns the old values until then.
 */
namespace IxneNo.Core
{
    public class FightAttribute<T> where T : AttrCollection, new()
    {
        /// <summary>
        /// 是否有变化，决定是否需要更新属性
        /// </summary>
        public bool Changed { get; private set; }

        /// <summary>
        /// 基础属性集合
        /// </summary>
        public T Base { get; private set; }

        /// <summary>
        /// 最终属性集合
        /// </summary>
        public T Final { get; private set; }

        /// <summary>
        /// 所有影响属性的修改器，Buff，等级，等
        /// </summary>
        public FastArray<AttrModifier> Modifiers { get; private set; }

        public FightAttribute()
        {
            Base = new T();
            Final = new T();
            Modifiers = new FastArray<AttrModifier>(1);
        }

        /// <summary>
        /// 添加一个修改器
        /// </summary>
        /// <param name="modifier"></param>
        public void AddModifier(AttrModifier modifier)
        {
            // A modifier already in the list is not added again, so it is applied at most once per
            // update.
            if (!Modifiers.Contains(modifier))
            {
                Changed = true;
                Modifiers.Add(modifier);
            }
        }

        /// <summary>
        /// 移除一个修改器，由于是数组，移除后数组中会产生一个空的条目
        /// </summary>
        /// <param name="modifier"></param>
        public void RemoveModifier(AttrModifier modifier)
        {
            // The slot becomes null and is still counted until the next UpdateAttributes compacts
            // the array.
            if (Modifiers.Remove(modifier))
            {
                Changed = true;
            }
        }

        public void UpdateAttributes(bool force = false)
        {
            if (Changed || force)
            {
                Changed = false;
                // Final starts again from Base on every update, so modifier effects never pile up
                // across updates.
                Final.Copy(Base.Attributes);
                FastArray<AttrModifier> modifier = Modifiers;
                double[] baseAttrs = Base.Attributes;
                double[] finalAttrs = Final.Attributes;
                int count = modifier.Count;
                if (count > 0)
                {
                    // Modifiers run in the order they were added, each on the running final value,
                    // so the order matters. With base 100, Increase 20 then Multiply 2 gives 240,
                    // while Multiply 2 then Increase 20 gives 220.
                    for (int i = 0; i < count; i++)
                    {
                        AttrModifier m = modifier[i];
                        if (m != null)
                        {
                            finalAttrs[m.AttrName] = m.Modify(finalAttrs[m.AttrName], baseAttrs[m.AttrName]);
                        }
                    }
                }
                // Null holes left by RemoveModifier are squeezed out here, after the loop has
                // finished reading by index.
                modifier.RemoveNullItems();
            }
        }

        /// <summary>
        /// 重置属性
        /// </summary>
        public void Reset()
        {
            // Modifiers are dropped from the list without being recycled, and Changed keeps its
            // current value.
            Base.Reset();
            Final.Reset();
            Modifiers.Clear();
        }

        /// <summary>
        /// 获取前台属性
        /// </summary>
        /// <param name="attrName"></param>
        /// <returns></returns>
        public double GetFinalAttribute(int attrName)
        {
            return Final.Attributes[attrName];
        }

        /// <summary>
        /// 获取基础属性
        /// </summary>
        /// <param name="attrName"></param>
        /// <returns></returns>
        public double GetBaseAttribute(int attrName)
        {
            return Base.Attributes[attrName];
        }

        /// <summary>
        /// 触发一次强制刷新属性
        /// </summary>
        public void TriggerUpdate()
        {
            Changed = true;
        }

        /// <summary>
        /// 强制更新基础属性
        /// </summary>
        /// <param name="attributes"></param>
        public void UpdateBaseAttributes(T attributes)
        {
            Base.Copy(attributes.Attributes);
            Changed = true;
        }
    }
}
