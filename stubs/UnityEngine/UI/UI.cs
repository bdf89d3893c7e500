// Stand-in for the Unity engine: the UI components that the scripts touch. Nothing is drawn; the
// colour, sprite and text are values the host can read.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
