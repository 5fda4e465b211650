using UnityEngine.EventSystems;

namespace TaldeNor.UI
{
    public delegate void ControlInputEventHandler(IControlInput controlInput, PointerEventData eventData);

    /// <summary>
    /// A control the player can click.
    /// </summary>
    public interface IControlInput
    {
        event ControlInputEventHandler OnInputClickEvent;
    }
}
