/*
 * Lays out copies of a prefab in a grid of num_row columns inside contents and resizes contents to
 * fit. Start clears existing children and adds ten placeholders. add_child positions each item
 * from count, which is advanced only after placement.
 */
using UnityEngine;

public class ImageList : MonoBehaviour {
	public GameObject contents;
	public GameObject item_prefab;

	private float y, x;
	private float width = 600f;
	private float offset;
	int num_row = 5;
	int count;

	public void Start () {
		init();
		clear_children();
		debug_add_dummies();
	}

	void init() {
		offset = width/num_row;
	}

	void clear_children() {
		foreach(Transform kid in contents.transform) {
			Destroy(kid.gameObject);
		}
	}

	public void add_child(string path) {
		GameObject instance = GameObject.Instantiate(item_prefab) as GameObject;
		calc_position(instance);

		instance.name = "on_image_list_item";
		instance.transform.parent = contents.transform;
		instance.transform.localScale = Vector3.one;
		instance.transform.localPosition = new Vector3(x, -y, 0);

		update_contents_height();
		count++;
	}

	public void calc_position(GameObject instance) {
		// Width 600 over 5 columns gives an offset of 120, so count 6 lands at x 120, y 120; y is
		// negated when placed, so rows go downward.
		x = (count % num_row) * offset;
		y = (count/num_row)*offset;
		Debug.Log(count);
	}

	void update_contents_height() {
		RectTransform rt = contents.GetComponent<RectTransform>();
		rt.sizeDelta = new Vector2(width, y+offset);
	}


	void debug_add_dummies() {
		clear_children();
		for(int i=0; i<10; i++) {
			add_child(i.ToString());
		}
	}
}
