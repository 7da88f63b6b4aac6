/*
 * Turns numbers, config ids and item or skill data into display strings. Counts are shortened with
 * G, M or K suffixes. Names and descriptions are fetched from Multilingual by text id, sometimes
 * offset by a type value, and then filled with values through string.Format or placeholder
 * replacement. GetItemDesc and GetSkillDesc both route their numbers through GetIntValueText, so
 * those values follow its rounding and truncation.
 */
using System;
using System.Collections.Generic;
using CyvoTra;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class TextHelper
    {
        /// <summary>
        /// Counts any char above 127 as 2 and others as 1, so "a汉" gives 3; null or empty gives 0.
        /// </summary>
        public static int GetTextLen(string text)
        {
            if (string.IsNullOrEmpty(text)) return 0;
            int len = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] > 127)
                {
                    len += 2;
                }
                else
                {
                    len++;
                }
            }
            return len;
        }
        public static string GetNumberText(double value, int d = 2)
        {
            // Thresholds are strict, so 1000 stays "1000" while 1500 becomes "1.5K"; Math.Round
            // rounds halves to even by default, and negative values never take a suffix.
            if (value > 1000000000)
            {
                value /= 1000000000;
                return Math.Round(value, d) + "G";
            }
            else if (value > 1000000)
            {
                value /= 1000000;
                return Math.Round(value, d) + "M";
            }
            else if (value > 1000)
            {
                value /= 1000;
                return Math.Round(value, d) + "K";
            }
            return Math.Round(value, d) + "";
        }

        public static string GetIntValueText(double value, int d = 2)
        {
            if (value > 1000000000)
            {
                value /= 1000000000;
                return Math.Round(value, d) + "G";
            }
            else if (value > 1000000)
            {
                value /= 1000000;
                return Math.Round(value, d) + "M";
            }
            else if (value > 1000)
            {
                value /= 1000;
                return Math.Round(value, d) + "K";
            }
            // Values at or below 1000 are cast to long, which drops the fraction toward zero:
            // 999.9 gives "999" and -2.5 gives "-2".
            return ((long)value).ToString();
        }

        public static string GetStateLevelName(State state)
        {
            // The level part comes from format text 11000 with Level2 as its argument, and is
            // appended after the state name.
            return Multilingual.GetText(state.Name) + string.Format(Multilingual.GetText(11000), state.Level2);
        }
        public static string GetSoulRootName(long type)
        {
            // The text id is the base plus the type, so type 2 reads id 6014.
            return Multilingual.GetText(6012 + type);
        }
        public static string GetExpName(long type)
        {
            return Multilingual.GetText(6003 + type);
        }
        public static string GetRoleAttrName(int type)
        {
            return Multilingual.GetText(70001 + type);
        }

        public static string GetQualityName(int type)
        {
            return Multilingual.GetText(80001 + type);
        }
        public static string GetItemName(Item item)
        {
            if (item.NameLv > 0)
            {
                return string.Format(Multilingual.GetText(item.Name), item.NameLv);
            }
            return Multilingual.GetText(item.Name);
        }
        public static string GetItemDesc(Item item)
        {
            // Panacea items put their first panacea attribute value into the description; when
            // there is no panacea or attribute they use the generic path below.
            if (item.Type == (long)eItemType.Panacea)
            {
                CyvoTra.Panacea panacea = DBManager.Instance.Tables.FindPanacea(item.LinkId);
                if (panacea != null)
                {
                    List<PanaceaAttribute> attributes = IxneNo.Core.Panacea.GetAttributes(panacea);
                    if (attributes != null && attributes.Count > 0)
                    {
                        return string.Format(Multilingual.GetText(item.Describe), GetIntValueText(attributes[0].Value));
                    }
                }
            }
            // A non-empty DescribeLv fills the description's format slot; otherwise the raw text
            // is returned unformatted.
            if (!string.IsNullOrEmpty(item.DescribeLv))
            {
                return string.Format(Multilingual.GetText(item.Describe), item.DescribeLv);
            }
            return Multilingual.GetText(item.Describe);
        }
        public static string GetSkillDesc(SkillLevel skill)
        {
            if (skill == null) return "";
            string text = Multilingual.GetText(skill.Cfg.Desc);
            if (skill.Attributes != null)
            {
                for (int i = 0; i < skill.Attributes.Length; i++)
                {
                    // Attribute i replaces the placeholder {i}; if the text contains {i}%, the
                    // value is scaled by 100 first, so 0.15 prints as 15 before the percent sign.
                    // The scaled value still passes through GetIntValueText, so 12.7 shows as 12.
                    string mark = "{" + i + "}";
                    double value = skill.Attributes[i];
                    if (text.Contains(mark + "%"))
                    {
                        value *= 100;
                    }
                    text = text.Replace(mark, GetIntValueText(value));
                }
            }
            // {CD} is filled after all attribute placeholders, and it is filled even when
            // Attributes is null.
            return text.Replace("{CD}", skill.Cfg.SkillCD + "");
        }
    }
}
