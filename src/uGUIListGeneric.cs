/*
 * Builds a list of prefab rows, one per data object, inside a child named Contents. add_child
 * places each row by count in a grid of num_x columns and gives the row, and each direct child
 * named with an on_ prefix, an InstanceHolder pointing at the data. It then grows Contents to fit.
 * Update sets all_displayed when the local y of Contents exceeds the last row offset minus 300.
 */
using UnityEngine;
using System.Collections.Generic;

public class uGUIListGeneric : MonoBehaviour {
  private GameObject contents;
  public GameObject item_prefab;


  public bool debug;

  private float y, x;
  public int num_x = 1;

  public float width = 600f;
  public float offset = 46f;


  private int count;
  
  private List<object> instances = new List<object>();
  
  bool all_displayed;
	public void Start () {
    if(debug) {
      debug_add_dummies();
    }
	}
	
	public void Update () {
    check_all_displayed();
	}
  
  void init() {
    y = 0;
    count = 0;
    instances.Clear();
  }

  void update_contents() {
    if(contents == null) {
      contents = transform.FindChild("Contents").gameObject;
    }
  }

  public void clear_children() {
    update_contents();
    // init runs before the old rows are destroyed, clearing the layout and the instance list, so
    // contains_child then reports false for every earlier object.
    init();
    foreach(Transform kid in contents.transform) {
      Destroy(kid.gameObject);
    }
  }

  public void add_child(object instance) {
    instances.Add(instance);
    update_contents();

    GameObject go = GameObject.Instantiate(item_prefab) as GameObject;
    calc_position(go);
    
    go.transform.parent = contents.transform;
    go.transform.localScale = Vector3.one;
    go.transform.localPosition = new Vector3(x, -y, 0);

    foreach(Transform kid in go.transform) {
      if(kid.name.StartsWith("on_")) {
        kid.gameObject.AddComponent<InstanceHolder>().instance = instance;
      }
    }

    update_contents_height();
    count ++;

    InstanceHolder ih = go.gameObject.AddComponent<InstanceHolder>();
    ih.instance = instance;
    ih.fill_ui = true;
  }

  public bool contains_child(object instance) {
    return instances.Contains(instance);
  }

  public void calc_position(GameObject instance) {
    // With num_x 2, width 600 and offset 46, count 4 lands at x 0, y 92; y is negated at
    // placement, so rows go downward.
    x = (count % num_x) * width;
    y = (count / num_x) * offset;
  }

  void update_contents_height() {
    RectTransform rt = contents.GetComponent<RectTransform>();
    // Height is the last row's y plus one row, e.g. 92 + 46 = 138 after five items in two columns.
    rt.sizeDelta = new Vector2(width, y+offset);
  }
  
  public bool is_all_displayed() {
    return all_displayed;
  }
  
  public void check_all_displayed() {
    update_contents();
		if(contents.transform.localPosition.y> y-300) {
      all_displayed = true;
    } else {
      all_displayed = false;
    }
  }

  void debug_add_dummies() {
    if(contents == null) {
      contents = transform.FindChild("Contents").gameObject;
    }
    clear_children();
    for(int i=0;i<10;i++) {
      add_child(i.ToString());
    }

  }
}
