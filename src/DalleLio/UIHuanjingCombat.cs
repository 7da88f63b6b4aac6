/*
 * Combat window that only attaches a UIWindowTop component when created.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;

namespace DalleLio
{
    public class UIHuanjingCombat : UIWindow
    {
        protected override void OnCreate()
        {
            Node.AddComponent<UIWindowTop>();
        }
    }
}
