/*
 * Small UI components: sprite and font index switchers, a gray-state marker, a red dot that polls
 * ReddotManager each frame, a fill-amount bar and a lazily created persistent 3D canvas.
 */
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
            // Looked up on first use when not set in the inspector; an out-of-range index leaves
            // the sprite as it is.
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
    /// 红点，数量大于0时显示第一个子节点(有文本时显示数量)；Key 为 eReddot 名字时按 ReddotManager 的计数刷新
    /// </summary>
    public class UIReddot : MonoBehaviour
    {
        public string Key;

        public void UpdateReddot(int count)
        {
            // With no child there is nothing to show, so the count is dropped.
            if (transform.childCount == 0) return;
            var dot = transform.GetChild(0);
            dot.gameObject.SetActive(count > 0);
            var text = dot.GetComponent<Text>();
            // The text is written even for zero, while the dot itself is hidden.
            if (text != null) text.text = count.ToString();
        }

        private void Update()
        {
            // Polled every frame rather than notified, so a changed count shows on the next frame.
            if (!string.IsNullOrEmpty(Key)) UpdateReddot(ReddotManager.GetReddot(Key));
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
            // Image.fillAmount clamps to 0..1, so values outside that range show as empty or full.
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
            // Only the index is recorded; no font is applied here.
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
                // Unity's null check also catches a destroyed canvas, so a new one is created
                // after destruction.
                if (!mCanvas3D)
                {
                    var go = new GameObject("Canvas3D");
                    // Kept across scene loads like the other persistent roots.
                    Object.DontDestroyOnLoad(go);
                    mCanvas3D = go.AddComponent<Canvas>();
                }
                return mCanvas3D;
            }
        }
    }
}
