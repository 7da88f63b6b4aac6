/*
 * Loading window with no behaviour beyond what UIWindow provides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UILoading : UIWindow
    {
        
    }
}
