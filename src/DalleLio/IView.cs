/*
 * UI view contract: window id, arbitrary Data, typed lookup of named components, resource
 * assignment by name and bundle, and show/hide.
 */
using IxneNo.Core;

namespace DalleLio
{
    public interface IView : IComponent
    {
        int WindowId { get; set; }
        object Data { get; set; }
        T GetVariable<T>(string variableName) where T : UnityEngine.Component;
        void SetResource(string resName, string resBundle);
        void Show();
        void Hide();
    }
}
