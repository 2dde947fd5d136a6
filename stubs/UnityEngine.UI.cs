// Stand-in for Unity's UI components (namespace UnityEngine.UI): they only hold what the scripts set,
// for the host to show.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Scrollbar : Component
    {
        public int numberOfSteps;
    }

    public class HorizontalLayoutGroup : Component
    {
        public float spacing;
    }
}
