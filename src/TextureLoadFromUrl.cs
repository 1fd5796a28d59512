/*
 * Downloads url into this renderer's main texture, then runs action whether or not it failed, and
 * removes itself.
 */
using UnityEngine;
using System.Collections;

public class TextureLoadFromUrl : MonoBehaviour {

  public System.Action action;
  public string url = string.Empty;

  IEnumerator Start() {
    WWW www = new WWW(url);

    yield return www;

    if(www.error == null) {
      gameObject.renderer.material.mainTexture = www.texture;
    } else {

      Debug.Log(www.error);
    }

    if(action != null) {
      action();
    }
    Destroy(this);
  }
}
