// Stand-in for the Unity engine: the UI Image component and the EventSystems namespace the
// scripts import. Nothing is drawn; the image keeps its sprite and colour.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    // The scripts import this namespace and use nothing from it; a namespace exists only with a type.
    internal static class Imported { }
}
