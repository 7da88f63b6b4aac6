using IxneNo.Core;

namespace DalleLio
{
    /// <summary>
    /// Adds placement on an eUILayer layer to a view.
    /// </summary>
    public interface IWindow : IView, IComponent
    {
        void SetLayer(eUILayer layer);
    }
}
