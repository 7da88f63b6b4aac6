/*
 * Static helpers that fill item, equipment and attribute widgets from item data. A quality value
 * indexes three parallel six-entry tables, sprite names, markup hex strings and Color values, so
 * each quality lookup expects 0 to 5. The name, icon and background setters skip a missing widget.
 * UpdateCommonItem and UpdateEquipInfo combine them to fill a whole item cell or equipment panel,
 * finding each widget by variable name on a NodeView.
 */
using ZenroNor;
using IxneNo.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UIHelper
    {
        /// <summary>
        /// Indexed by quality; SetItemQualityBg loads the sprite with this name from the Items
        /// atlas.
        /// </summary>
        public static readonly string[] QualityBgNames = new string[] {
            "pinzhi_00",
            "pinzhi_01",
            "pinzhi_02",
            "pinzhi_03",
            "pinzhi_04",
            "pinzhi_05"
        };

        /// <summary>
        /// Indexed by quality for rich-text colour tags in notice messages.
        /// </summary>
        public static readonly string[] QualityHexColors = new string[]
        {
            "#FFFFFF",
            "#6FE7AA",
            "#6FBBE7",
            "#BB6FE7",
            "#E7906F",
            "#E76F6F",
        };

        /// <summary>
        /// The same colours as QualityHexColors; quality 0 is white.
        /// </summary>
        public static readonly Color[] QualityColors = new Color[]
        {
             HexColor(0xFFFFFF),
             HexColor(0x6FE7AA),
             HexColor(0x6FBBE7),
             HexColor(0xBB6FE7),
             HexColor(0xE7906F),
             HexColor(0xE76F6F),
        };

        /// <summary>
        /// White, written to count labels on every UpdateCommonItem call so a reused cell never
        /// keeps another colour.
        /// </summary>
        public static readonly Color ItemNumTextColor = new Color(1, 1, 1);

        public static void SetItemName(Text lbName, BaseItem item)
        {
            if (lbName)
            {
                lbName.text = TextHelper.GetItemName(item.Cfg);
                lbName.color = GetItemQualityColor(item.Cfg.Quality);
            }
        }

        public static void SetItemNameAndQuality(Text lbName, BaseItem item)
        {
            if (lbName)
            {
                int q = (int)item.Cfg.Quality;
                lbName.text = $"{TextHelper.GetItemName(item.Cfg)}\n{TextHelper.GetQualityName(q)}";
                lbName.color = GetItemQualityColor(q);
            }
        }

        public static void SetItemQualityName(Text lbQuality, BaseItem item)
        {
            if (lbQuality)
            {
                lbQuality.text = TextHelper.GetQualityName((int)item.Cfg.Quality);
                lbQuality.color = GetItemQualityColor(item.Cfg.Quality);
            }
        }

        /// <summary>
        /// A quality outside 0 to 5 throws IndexOutOfRangeException, since the table has six
        /// entries.
        /// </summary>
        public static Color GetItemQualityColor(long quality)
        {
            return QualityColors[(int)quality];
        }

        public static void SetItemQualityBg(Image image, long quality)
        {
            if (image)
                image.sprite = GResource.GetSprite("Items", QualityBgNames[quality]);
        }

        public static void SetItemIcon(Image image, string icon)
        {
            if (image)
                image.sprite = GResource.GetSprite("Items", icon);
        }

        public static void SetSkillIcon(Image image, string icon)
        {
            if (image)
                image.sprite = GResource.GetSprite("Skills", icon);
        }

        /// <summary>
        /// Splits a 0xRRGGBB integer into channels scaled to 0–1, with alpha 1. E.g. 0xFF8000 gives
        /// r 1, g 128/255 ≈ 0.502 and b 0. The masks ignore bits above the low 24.
        /// </summary>
        public static Color HexColor(int color)
        {
            float r = ((color & 0xff0000) >> 16) / 255.0f;
            float g = ((color & 0xff00) >> 8) / 255.0f;
            float b = (color & 0xff) / 255.0f;
            return new Color(r, g, b);
        }

        /// <summary>
        /// Equipment shows its rank as a level string in the count label, and any other item shows
        /// its quantity.
        /// </summary>
        public static void UpdateCommonItem(NodeView view, BaseItem data)
        {
            view.Data = data;
            Image bg = view.GetVariableAs<Image>("bg");
            Image icon = view.GetVariableAs<Image>("icon");
            Text lbNum = view.GetVariableAs<Text>("lbNum");

            SetItemQualityBg(bg, data.Cfg.Quality);
            SetItemIcon(icon, data.Cfg.Icon);
            if (lbNum)
            {
                Equipment equip = data.AsEquipment;
                if (equip != null)
                {
                    lbNum.text = $"Lv.{equip.Cfg.Rank}";
                }
                else
                {
                    lbNum.text = data.Num.ToString();
                }
                lbNum.color = ItemNumTextColor;
            }
        }

        /// <summary>
        /// Writes name:value to two decimals, adding (+bonus) when addValue is positive. Each of
        /// the five elemental attacks is white when soulRoots holds the matching root and gray
        /// otherwise; every other attribute is white. Null data empties the text and leaves the
        /// colour unchanged.
        /// </summary>
        protected static void UpdateAttribute(BitMask soulRoots, Text label, AttrItem data, double addValue = 0)
        {
            if (data != null)
            {
                if (addValue > 0)
                {
                    label.text = string.Format(TextHelper.GetRoleAttrName((int)data.Name) + ":{0}(+{1})",
                        TextHelper.GetIntValueText(data.Value, 2),
                        TextHelper.GetIntValueText(addValue, 2));
                }
                else
                {
                    label.text = TextHelper.GetRoleAttrName((int)data.Name) + ":" + TextHelper.GetIntValueText(data.Value, 2);
                }
                if (data.Name == eRoleAttribute.MetalAtk)
                {
                    label.color = soulRoots.ContainsValue((int)eSoulRoot.Metal) ? Color.white : Color.gray;
                }
                else if (data.Name == eRoleAttribute.WoodAtk)
                {
                    label.color = soulRoots.ContainsValue((int)eSoulRoot.Wood) ? Color.white : Color.gray;
                }
                else if (data.Name == eRoleAttribute.WaterAtk)
                {
                    label.color = soulRoots.ContainsValue((int)eSoulRoot.Water) ? Color.white : Color.gray;
                }
                else if (data.Name == eRoleAttribute.FireAtk)
                {
                    label.color = soulRoots.ContainsValue((int)eSoulRoot.Fire) ? Color.white : Color.gray;
                }
                else if (data.Name == eRoleAttribute.EarthAtk)
                {
                    label.color = soulRoots.ContainsValue((int)eSoulRoot.Earth) ? Color.white : Color.gray;
                }
                else
                {
                    label.color = Color.white;
                }
            }
            else
            {
                label.text = "";
            }
        }

        /// <summary>
        /// Renders an empty stone slot: its icon is hidden and a placeholder name is written.
        /// </summary>
        protected static void UpdateStone(NodeView view)
        {
            view.GetVariableAs<Image>("Icon").gameObject.SetActive(false);
            view.GetVariableAs<Text>("lbName").text = "无";
        }

        /// <summary>
        /// Opens the tips window only when the click argument is a SkillLevel; any other argument
        /// is ignored.
        /// </summary>
        protected static void OnClickSkillItem(UIEventHandler sender)
        {
            if (sender.Args is SkillLevel)
            {
                Gui.OpenWindow(eUIWindow.CommonItemTips, sender.Args);
            }
        }

        /// <summary>
        /// Expects an equipment item once item and view are non-null, because equip is used without
        /// a null check. The Stones and RandomAttributes variables must also exist.
        /// </summary>
        public static void UpdateEquipInfo(RoleModule roleModule, BaseItem item, NodeView view)
        {
            if (item != null && view != null)
            {
                Equipment equip = item.AsEquipment;
                UISpriteSwapper skin = view.GetVariableAs<UISpriteSwapper>("item");
                Image quality = view.GetVariableAs<Image>("quality");
                Image icon = view.GetVariableAs<Image>("icon");
                Text lbName = view.GetVariableAs<Text>("lbName");

                Text lbScore = view.GetVariableAs<Text>("lbScore");
                Text lbTitle1 = view.GetVariableAs<Text>("lbTitle1");
                Text lbTitle2 = view.GetVariableAs<Text>("lbTitle2");
                Text lbBaseAttribute = view.GetVariableAs<Text>("lbBaseAttribute");
                Text lbElementAttributes = view.GetVariableAs<Text>("lbElementAttributes");
                RectTransform stones = view.GetVariableAs<RectTransform>("Stones");

                if (skin)
                {
                    // Skin indexes are quality minus one, so quality 3 selects skin 2.
                    skin.SetSkin((int)(item.Cfg.Quality - 1));
                }
                SetItemQualityBg(quality, item.Cfg.Quality);
                SetItemIcon(icon, item.Cfg.Icon);
                SetItemNameAndQuality(lbName, item);
                if (lbScore)
                {
                    int frame = Time.frameCount;
                    // An enhanced or infused item shows the base score plus the difference to the
                    // full score; e.g. full 1200 and base 1000 show 1000+(200).
                    if (equip.Data.ZhulingLevel > 0 || equip.Data.Level > 0)
                    {
                        long score = equip.CalcBaseScore(roleModule.SoulRoots, frame);
                        long addScore = equip.CalcScore(roleModule.SoulRoots) - score;
                        lbScore.text = $"装备评分:{score}+({addScore})";
                    }
                    else
                    {
                        lbScore.text = $"装备评分:{equip.CalcScore(roleModule.SoulRoots)}";
                    }
                }

                if (lbTitle1)
                    lbTitle1.text = Multilingual.GetText(80103) + $" (强化+{equip.Data.Level})";

                if (lbTitle2)
                    lbTitle2.text = Multilingual.GetText(80105) + $" (注灵+{equip.Data.ZhulingLevel})";

                if (lbBaseAttribute)
                {
                    // The bonus passed is the final value minus the base value, so an unchanged
                    // attribute shows no (+…).
                    UpdateAttribute(roleModule.SoulRoots, lbBaseAttribute, equip.Data.BaseAttribute, equip.FinalAttribute.Value - equip.Data.BaseAttribute.Value);
                }
                if (lbElementAttributes)
                {
                    if (equip.Data.ZhulingType == eSoulRoot.None)
                    {
                        lbElementAttributes.text = "无";
                    }
                    else
                    {
                        AttrItem attrDef = equip.ZhulingDef;
                        AttrItem attrAtk = equip.ZhulingAtk;
                        lbElementAttributes.text = $"{TextHelper.GetRoleAttrName((int)attrDef.Name)}:{TextHelper.GetIntValueText(attrDef.Value, 2)}\n{TextHelper.GetRoleAttrName((int)attrAtk.Name)}:{TextHelper.GetIntValueText(attrAtk.Value, 2)}";
                    }
                }
                // One stone slot is shown per quality level; with quality 3 the first three
                // children are active and the rest hidden.
                for (int i = 0; i < stones.childCount; i++)
                {
                    NodeView stoneView = stones.GetChild(i).GetComponent<NodeView>();
                    if (i < item.Cfg.Quality)
                    {
                        stoneView.gameObject.SetActive(true);
                        UpdateStone(stoneView);
                    }
                    else
                    {
                        stoneView.gameObject.SetActive(false);
                    }
                }
                int attributeCount = equip.Data.RandomAttributes == null ? 0 : equip.Data.RandomAttributes.Count;//词条
                Text[] attributeLabels = view.GetVariableAs<RectTransform>("RandomAttributes").GetComponentsInChildren<Text>();
                // Labels beyond the number of random attributes go through the null branch of
                // UpdateAttribute, which clears text left by a previous item.
                for (int i = 0; i < attributeLabels.Length; i++)
                {
                    if (attributeCount > i)
                    {
                        UpdateAttribute(roleModule.SoulRoots, attributeLabels[i], equip.Data.RandomAttributes[i]);
                    }
                    else
                    {
                        UpdateAttribute(roleModule.SoulRoots, attributeLabels[i], null);
                    }
                }
            }
        }
    }
}
