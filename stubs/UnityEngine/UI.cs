// Stand-in for the game engine's UI components (UnityEngine.UI): Text, Image, RawImage.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour { public Sprite sprite; }

    public class RawImage : Behaviour { public Texture texture; }
}
