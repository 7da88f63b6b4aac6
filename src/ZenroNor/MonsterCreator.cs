/*
 * Entity creator for monsters that also reads a long AttrTemplate value at creation.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class MonsterCreator : EntityCreator
    {
        public long AttrTemplate { get; private set; }

        protected override void OnCreate()
        {
            base.OnCreate();
            AttrTemplate = GetVariable<long>("AttrTemplate");
        }
    }
}
