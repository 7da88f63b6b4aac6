/*
 * Wraps a Drawing config with a level and exp for it. It builds the material list once, when
 * constructed, and builds one preview product per level from the config's five product lists the
 * first time one is read.
 */
using ZenroNor;
using CyvoTra;

namespace IxneNo.Core
{
    public class DrawingItem
    {
        public long Id
        {
            // Reads 0 while no config is attached, so an item built with a null cfg still has an
            // Id.
            get { return null == Cfg ? 0 : Cfg.Id; }
        }
        public int Level;
        public double Exp;
        public bool AutoMake;
        public bool Reddot;

        public Drawing Cfg;

        public BaseItem[] Materials;
        private BaseItem[] mPreViewItems;

        public BaseItem PreViewItem
        {
            get
            {
                if (null == mPreViewItems)
                {
                    // Built on first read and then kept. The first entry of each ProductN list is
                    // used, so Level 0 shows Product1 and Level 4 shows Product5.
                    mPreViewItems = new BaseItem[5];
                    mPreViewItems[0] = BaseItem.Create(Cfg.Product1[0], eObtainWay.Make);
                    mPreViewItems[1] = BaseItem.Create(Cfg.Product2[0], eObtainWay.Make);
                    mPreViewItems[2] = BaseItem.Create(Cfg.Product3[0], eObtainWay.Make);
                    mPreViewItems[3] = BaseItem.Create(Cfg.Product4[0], eObtainWay.Make);
                    mPreViewItems[4] = BaseItem.Create(Cfg.Product5[0], eObtainWay.Make);
                }
                // A Level outside 0 to 4 gives null rather than throwing.
                if (Level > -1 && Level < mPreViewItems.Length)
                {
                    return mPreViewItems[Level];
                }
                return null;
            }
        }

        public DrawingItem(Drawing cfg, int level = 0, double exp = 0)
        {
            Cfg = cfg;
            Level = level;
            Exp = exp;
            if (null != cfg)
            {
                // Materials stays null when cfg is null.
                Materials = BaseItem.CreateArray(cfg.Materials, eObtainWay.None);
            }
        }
    }
}
