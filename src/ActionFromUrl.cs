/*
 * Runs a callback with the result of one WWW request on a throwaway GameObject. run creates the
 * object and records the start time. Start waits for the download and passes the WWW to action.
 * Update gives up after timeout milliseconds and passes null instead. Either path destroys the
 * object.
 */
using UnityEngine;
using System.Collections;
using System;

public class ActionFromUrl : MonoBehaviour {
  public string url = string.Empty;
  public System.Action<WWW> action;
  public int timeout = 5000;
  public int start_time = 0;
  IEnumerator Start() {
    WWW www = new WWW(url);
    yield return www;
    if(www.error != null) {
      Debug.Log(www.error);
    }
    
    if(action != null) {
      action(www);
    }
    
    Destroy(this.gameObject);
  }

  void Update() {
    if(TimeUtils.elapsed_in_milliseconds(start_time) > timeout) {
      if(action != null) {
        action(null);
      }
      Destroy(this.gameObject);
    }
  }
  
  public static void run(string url, System.Action<WWW> action) {

    GameObject gameObject = new GameObject("ActionFromUrl");
    ActionFromUrl afu = gameObject.AddComponent<ActionFromUrl>();
    afu.url = url;
    afu.action = action;
    afu.start_time = TimeUtils.now_in_milliseconds();

  }
}
