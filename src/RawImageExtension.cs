using UnityEngine;
using UnityEngine.UI;

public static class RawImageExtension {
  /// <summary>
  /// One loader per url: the same url with an existing loader does nothing, another url replaces
  /// the loader.
  /// </summary>
  public static void load_from_url(this RawImage rawimage, string url) {
    RawImageLoadFromUrl target = rawimage.gameObject.GetComponent<RawImageLoadFromUrl>();
    if(target != null) {
      if(target.url != url) {
        MonoBehaviour.Destroy(target);
        rawimage.gameObject.AddComponent<RawImageLoadFromUrl>().url = url;
      }
    } else {      
      RawImageLoadFromUrl loader = rawimage.gameObject.AddComponent<RawImageLoadFromUrl>();
      loader.url = url;
    }
  }
}
