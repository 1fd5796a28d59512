/*
 * Colours the UI components on its own GameObject from the theme tables held by Core, looked up by
 * key once at Start. RawImage and Image take the colour entry, and Text takes the text colour and
 * the font. A missing key falls back to white, black or the built-in Arial font.
 */
using UnityEngine;
using UnityEngine.UI;

public class ApplyTheme : MonoBehaviour {
	public string key = "main";
	

	void Start () {
		apply ();
	}

	void apply() {
		RawImage raw = gameObject.GetComponent<RawImage>();
		if(raw != null) {
			raw.color = get_color();
		}

		Image image = gameObject.GetComponent<Image>();
		if(image != null) {
			image.color = get_color();
		}

		Text text = gameObject.GetComponent<Text>();
		if(text != null) {
			text.color = get_text_color();
			text.font = get_font();
		}
	}



	Color get_color() {
		if(Core.get_instance().colors.ContainsKey(key)) {
			return Core.get_instance().colors[key];
		}
		return Color.white;
	}

	Color get_text_color() {
		if(Core.get_instance().text_colors.ContainsKey(key)) {
			return Core.get_instance().text_colors[key];
		}
		return Color.black;
	}

	Font get_font() {
		if(Core.get_instance().fonts.ContainsKey(key)) {
			return Core.get_instance().fonts[key];
		}
		return Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
	}
}
