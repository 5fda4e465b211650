// Stand-in for Unity's UI Text component: it holds the string it would draw.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}
