// Stand-in for the Unity engine (UnityEngine.UI): a small working replacement so the project's scripts run outside Unity.
// The UI widgets hold their state only; nothing is drawn.
namespace UnityEngine.UI
{
	/// <summary>The base of the widgets that show something in a colour.</summary>
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public Font font;
		public int fontSize = 14;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Toggle : MonoBehaviour
	{
		public bool isOn;
	}

	public class InputField : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class Slider : MonoBehaviour
	{
		public float value;
	}

	public class Button : MonoBehaviour
	{
		Image target;

		/// <summary>The button's background: the Image on its object, added when there is none.</summary>
		public Image image
		{
			get
			{
				if(target == null) {
					target = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
				}
				return target;
			}
			set { target = value; }
		}
	}
}
