/*
 * Starts a background download of url to file_path and logs every frame until the task's
 * continuation sets done.
 */
using UnityEngine;

public class RwaImageLoadFromUrlNative : MonoBehaviour {
  bool done;
  string url = "http://files.parsetfss.com/YOUR_APP_ID/YOUR_FILE_NAME.jpg";
  string file_path = "/Users/sample_user/Downloads/tmp.jpg";

	void Start () {
    Debug.Log("start");
    HttpTask.download_async(url, file_path).ContinueWith(t=> {
      Debug.Log("done:"+t);
      done = true;
    });

	}

  void Update() {
		if(!done) {
      Debug.Log ("update");
    }
  }
}
