/*
 * Extension methods that start texture downloads by adding TextureLoadFromUrl components to a
 * GameObject.
 */
using UnityEngine;

public static class TextureLoadFromUrlExtension {
  public static void load_from_url(this GameObject gameObject, string url) {
    TextureLoadFromUrl loader = gameObject.AddComponent<TextureLoadFromUrl>();
    loader.url = url;
	}

  /// <summary>
  /// icon_url loads first; its callback runs action and only then adds a second loader for url, so
  /// action runs after the icon and again after the full image.
  /// </summary>
  public static void load_from_url(this GameObject gameObject, string url, string icon_url, System.Action action = null) {
    Debug.Log(url);
    Debug.Log(icon_url);

    TextureLoadFromUrl loader = gameObject.AddComponent<TextureLoadFromUrl>();
    loader.url = icon_url;
    loader.action = ()=> {
      if(action != null) {
        action();
      }
      TextureLoadFromUrl loader2 = gameObject.AddComponent<TextureLoadFromUrl>();
      loader2.url = url;
      loader2.action = action;
    };
  }

}
