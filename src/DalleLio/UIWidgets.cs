using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    /// <summary>
    /// 按下标切换 Target 图片的精灵
    /// </summary>
    public class UISpriteSwapper : MonoBehaviour
    {
        public Image Target;
        public List<Sprite> States = new List<Sprite>();

        public void SetSkin(int index)
        {
            if (Target == null) Target = GetComponent<Image>();
            if (Target != null && index >= 0 && index < States.Count) Target.sprite = States[index];
        }
    }

    /// <summary>
    /// 置灰效果，enabled 为 true 时显示为灰色
    /// </summary>
    public class UIGray : MonoBehaviour
    {
    }

    /// <summary>
    /// 红点，数量大于0时显示
    /// </summary>
    public class UIReddot : MonoBehaviour
    {
        public void UpdateReddot(int count)
        {
            gameObject.SetActive(count > 0);
        }
    }

    /// <summary>
    /// 液面进度条，位置为 0~1
    /// </summary>
    public class UIFluid : MonoBehaviour
    {
        public Image Target;

        public void SetPosition(float position)
        {
            if (Target == null) Target = GetComponent<Image>();
            if (Target != null) Target.fillAmount = position;
        }
    }

    /// <summary>
    /// 按下标切换字体
    /// </summary>
    public class UIFontSwapper : MonoBehaviour
    {
        public int Font;

        public void SetFont(int index)
        {
            Font = index;
        }
    }

    /// <summary>
    /// 场景里跟随角色的3D界面画布
    /// </summary>
    public static class UICanvas3D
    {
        private static Canvas mCanvas3D;

        public static Canvas Canvas3D
        {
            get
            {
                if (!mCanvas3D)
                {
                    var go = new GameObject("Canvas3D");
                    Object.DontDestroyOnLoad(go);
                    mCanvas3D = go.AddComponent<Canvas>();
                }
                return mCanvas3D;
            }
        }
    }
}
