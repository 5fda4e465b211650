using UnityEngine;
using UnityEngine.EventSystems;

namespace TaldeNor.UI
{
    /// <summary>
    /// Raises OnInputClickEvent when the event system delivers a click on it.
    /// </summary>
    public class ControlInput : MonoBehaviour, IControlInput, IPointerClickHandler
    {
        public event ControlInputEventHandler OnInputClickEvent;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnInputClickEvent != null)
            {
                OnInputClickEvent(this, eventData);
            }
        }
    }
}
