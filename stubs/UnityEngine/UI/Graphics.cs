// Stand-in for the Unity engine (not rebuilt): the UI graphics Image and Text. Nothing is drawn; they keep what is set.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}
}
