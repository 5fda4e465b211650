using UnityEngine;

namespace TaldeNor.UI
{
    /// <summary>
    /// Base of a screen's view: the controls and texts of one screen, on its controller's
    /// GameObject.
    /// </summary>
    public class ScreenView : MonoBehaviour
    {
    }
}
