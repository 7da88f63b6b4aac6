/*
 * Floating combat text. CombatTextData carries the text, font index and position, and CombatText
 * shows the text in the chosen font, then recycles its node after a delay of 2.
 */
using UnityEngine.UI;
using IxneNo.Core;

namespace DalleLio
{
    public class CombatTextData
    {
        public int Font;
        public string Content;
        public UnityEngine.Vector3 Position;
    }

    public class CombatText : UIBase
    {
        protected override void OnShow()
        {
            base.OnShow();

            CombatTextData data = Data as CombatTextData;
            if (data != null)
            {
                Text content = GetVariable<Text>("lbContent");
                // If the label is missing, text setup is skipped but the recycle is still
                // scheduled.
                if (content)
                {
                    content.text = data.Content;
                    content.GetComponent<UIFontSwapper>().SetFont(data.Font);
                }
            }

            Node.AddDelayCall(OnComplete, 2);
        }

        protected void OnComplete(float delayTime)
        {
            Node.Recycle();
        }
    }
}
