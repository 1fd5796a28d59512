using UnityEngine;
using UnityEngine.UI;

public static class RawImageExtension {
  /// <summary>
  /// Adds a loader only when the object has none, so the same url with an existing loader does
  /// nothing.
  /// </summary>
  public static void load_from_url(this RawImage rawimage, string url) {
    RawImageLoadFromUrl target = rawimage.gameObject.GetComponent<RawImageLoadFromUrl>();
    if(target != null) {
      if(target.url != url) {
        MonoBehaviour.Destroy(target);
      }
    } else {      
      RawImageLoadFromUrl loader = rawimage.gameObject.AddComponent<RawImageLoadFromUrl>();
      loader.url = url;
    }
  }
}
