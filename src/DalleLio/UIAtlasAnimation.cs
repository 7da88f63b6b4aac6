/*
 * Declares a view type that adds no members to BaseView.
 */
using UnityEngine;
using UnityEngine.UI;

using IxneNo.Core;

namespace DalleLio
{
    public class UIAtlasAnimation : BaseView
    {
        
    }
}
