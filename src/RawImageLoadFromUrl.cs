/*
 * Loads a texture from url into the sibling RawImage and applies color. Every download is kept in
 * a static cache shared by all instances, so a cached url is applied at Start without a request. A
 * failed download logs the error and leaves the image unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RawImageLoadFromUrl : MonoBehaviour {
  public static Dictionary<string, Texture> cache = new Dictionary<string, UnityEngine.Texture>();

  public string url = string.Empty;
  public Color color = Color.white;

  IEnumerator Start() {

    if(cache.ContainsKey(url)) {
      gameObject.GetComponent<RawImage>().texture = cache[url];
      gameObject.GetComponent<RawImage>().color = color;
      Debug.Log("Cached hit!:" + url);
      yield break;
    }

    WWW www = new WWW(url);
    yield return www;
    if(www.error == null) {
      cache[url] = www.texture;
      
      gameObject.GetComponent<RawImage>().texture = www.texture;
      gameObject.GetComponent<RawImage>().color = color;
    } else {
      Debug.Log(www.error + " " + url);
    }
  }
}
