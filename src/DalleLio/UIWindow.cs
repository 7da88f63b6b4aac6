/*
 * Window view that stores its UI layer, closes through Gui by its window id, and gets a canvas
 * whose sort order comes from its layer and its position among siblings.
 */
#region

using IxneNo.Core;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace DalleLio
{
    public class UIWindow : UIBase, IWindow
    {
        public eUILayer Layer { get; private set; }
        public Canvas OwnerCanvas { get; private set; }
        public sealed override bool IsWindow => true;

        public void SetLayer(eUILayer layer)
        {
            Layer = layer;
        }

        public void Close(bool dontReturnLast = false)
        {
            Gui.CloseWindow((eUIWindow)WindowId, dontReturnLast);
        }

        protected override void InitCanvas()
        {
            OwnerCanvas = View.GetComponent<Canvas>();
            // A canvas and raycaster are added only when the view has no canvas; overrideSorting
            // lets this window sort apart from its parent canvas.
            if (!OwnerCanvas)
            {
                OwnerCanvas = View.gameObject.AddComponent<Canvas>();
                OwnerCanvas.overrideSorting = true;
                View.gameObject.AddComponent<GraphicRaycaster>();
            }

            // Each layer gets a block of 1000 and each sibling step adds 20; for example layer 2
            // at sibling index 3 gives order 2060.
            OwnerCanvas.sortingOrder = (int)Layer * 1000 + Node.GetSiblingIndex() * 20;
        }
    }
}
