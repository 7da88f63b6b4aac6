/*
 * Extends the overhead role UI by showing one element icon for each soul root the role owns.
 */
using UnityEngine;

namespace DalleLio
{
    public class MonsterSceneUI : RoleSceneUI
    {
        protected override void OnShow()
        {
            base.OnShow();
            var root = this.GetVariable<RectTransform>("Elements");
            if (root != null && mRole != null)
            {
                for (int i = 0; i < root.childCount; i++)
                {
                    var icon = root.GetChild(i);
                    // Child i stands for soul root i + 1, so the first icon shows only when
                    // SoulRoots holds the value 1.
                    icon.gameObject.SetActive(mRole.SoulRoots.ContainsValue(i + 1));
                }
            }
            
        }
    }
}
