/*
 * Tab view that attaches a window background it owns when created.
 */
namespace DalleLio
{
    public class UIPuppet : UITabView
    {
        protected override void OnCreate()
        {
            Node.AddComponent<UIWindowBg>().SetOwner(this);
        }
    }
}
