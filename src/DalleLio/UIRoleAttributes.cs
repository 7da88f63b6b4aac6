/*
 * Shows the role's final attributes and the panaceas it owns. The base attributes in
 * BASE_ATTRIBUTES and the elemental range from MetalAtk to EarthDef are written into child
 * NodeViews in order. The panaceas fill a scroll list whose height grows with the number of rows.
 * All of it is read from the role module each time the window is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class UIRoleAttributes : UIWindow
    {
        /// <summary>
        /// Order matters: entry i is written into the i-th child NodeView under BaseAttributes.
        /// </summary>
        private static readonly eRoleAttribute[] BASE_ATTRIBUTES = new eRoleAttribute[]
        {
            eRoleAttribute.Health,
            eRoleAttribute.Attack,
            eRoleAttribute.Defense,
            eRoleAttribute.DodgeRate,
            eRoleAttribute.HitRate,
            eRoleAttribute.SoulPower,
        };

        private NodeView[] mBaseAttributes;
        private NodeView[] mEleAttributes;
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        public UIRoleAttributes()
            : base()
        {
            // Panaceas are keyed by their collection key, so showing the window again updates
            // existing rows rather than adding copies.
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(RolePanaceaItem), "RolePanaceaItem", "UI/Role/RolePanaceaItem");
        }

        protected override void OnShow()
        {
            // Children are collected on each show, in hierarchy order, and there must be at least
            // as many as the attributes written below.
            mBaseAttributes = GetVariable<RectTransform>("BaseAttributes").GetComponentsInChildren<NodeView>();
            mEleAttributes = GetVariable<RectTransform>("EleAttributes").GetComponentsInChildren<NodeView>();
            mScrollView = GetVariable<UIScrollView>("ScrollView");

            UpdateView();
        }

        protected override void OnHide()
        {
            // OnHide detaches the data source but keeps it, so the next show refills the same
            // instance.
            if (mScrollView)
            {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }
        }

        protected void UpdateView()
        {
            RoleModule roleModule = LocalPlayer.GetComponent<RoleModule>();
            // Values come from the Final attribute array indexed by eRoleAttribute, and each one
            // is passed to GetIntValueText with 2.
            double[] attributes = roleModule.RoleAttr.Final.Attributes;
            if (mBaseAttributes != null)
            {
                for (int i = 0; i < BASE_ATTRIBUTES.Length; ++i)
                {
                    eRoleAttribute attrIndex = BASE_ATTRIBUTES[i];
                    double value = attributes[(int)attrIndex];
                    NodeView view = mBaseAttributes[i];
                    Text lbAttrName = view.GetVariableAs<Text>("lbName");
                    Text lbAttrValue = view.GetVariableAs<Text>("lbValue");
                    if (lbAttrName)
                    {
                        lbAttrName.text = TextHelper.GetRoleAttrName((int)attrIndex);
                    }
                    if (lbAttrValue)
                    {
                        lbAttrValue.text = TextHelper.GetIntValueText(value, 2);
                    }
                }
            }

            if (mEleAttributes != null)
            {
                // The elemental attributes run from MetalAtk to EarthDef. Subtracting MetalAtk
                // turns an attribute index into its child position, so MetalAtk lands in child 0.
                int elementTypeOffset = (int)eRoleAttribute.MetalAtk;
                for (eRoleAttribute i = eRoleAttribute.MetalAtk; i <= eRoleAttribute.EarthDef; ++i)
                {
                    int attrIndex = (int)i;
                    double value = attributes[attrIndex];
                    NodeView view = mEleAttributes[attrIndex - elementTypeOffset];
                    Text lbAttrName = view.GetVariableAs<Text>("lbName");
                    Text lbAttrValue = view.GetVariableAs<Text>("lbValue");
                    if (lbAttrName)
                    {
                        lbAttrName.text = TextHelper.GetRoleAttrName(attrIndex);
                    }
                    if (lbAttrValue)
                    {
                        lbAttrValue.text = TextHelper.GetIntValueText(value, 2);
                    }
                }
            }

            if (mScrollView)
            {
                int panaceaCount = roleModule.Panaceas.Count;
                // Thresholds at 6 and 12 panaceas give one to three rows: 5 panaceas make 1 row, 7
                // make 2, and 13 or more make 3. The scroll view gets 80 per row plus 10 and its
                // parent gets 440 plus 80 per row, so 2 rows give heights of 170 and 600.
                int panaceaRow = 1;
                if (panaceaCount > 12) panaceaRow = 3;
                else if (panaceaCount > 6) panaceaRow = 2;
                

                RectTransform viewRect = mScrollView.transform as RectTransform;

                Vector2 size = viewRect.sizeDelta;
                size.y = 80f * panaceaRow + 10f;
                viewRect.sizeDelta = size;

                viewRect = viewRect.parent as RectTransform;
                size = viewRect.sizeDelta;
                size.y = 440f + 80f * panaceaRow;
                viewRect.sizeDelta = size;

                foreach (var item in roleModule.Panaceas)
                {
                    mDataSource.AddOrUpdateItem(item.Key.ToString(), item.Value);
                }

                mScrollView.UpdateDataSource(mDataSource);
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "CloseWindow")
            {
                Close();
            }
        }
    }
}
