/*
 * Each frame, hides this object's renderer while the linked FocusBehaviour reports focus and shows
 * it otherwise; with no link it does nothing.
 */
using UnityEngine;

public class CenterBehaviour : MonoBehaviour {
  public FocusBehaviour focus_behaviour;
  void Update () {
    if(focus_behaviour != null) {
      if(focus_behaviour.focus) {
        during_focus();
      } else  {
        un_focus();
      }
    }
  }

  void during_focus() {
    renderer.enabled = false;
  }

  void un_focus() {
    renderer.enabled = true;
  }
}
