/*
 * Plays a movie onto this GameObject at Start and destroys the object once timeout milliseconds
 * have passed. Update polls the elapsed time, and a timeout of zero or less turns removal off.
 */
using UnityEngine;

public class EasyMovieTexturePlayAndRemove : MonoBehaviour {
  public string path = "MerlinIntro.mp4";
  public bool correct_ratio = true;
  public int timeout = 6000;

  void Start() {
    play_movie();
    init_timeout();
  }

  void Update() {
    update_timeout();
  }

  void play_movie() {
    EasyMovieTextureManager.get_instance().load_and_play(path, true, true, gameObject, false, true);
    
    if(correct_ratio) {
      // The float cast avoids integer division; for example, 1920x1080 gives an x scale of about
      // 1.78, with y and z left at 1.
      gameObject.transform.localScale = new Vector3((float)Screen.width/Screen.height, 1, 1);
    }
    
    gameObject.transform.localRotation = Quaternion.identity;
  }


  void on_timeout() {

    Destroy(gameObject);
  }

  bool is_timeout;
  int start_time;
  void init_timeout() {
    is_timeout = false;
    start_time = TimeUtils.now_in_milliseconds();
  }


  void update_timeout() {
    if(!is_timeout && timeout > 0 && TimeUtils.elapsed_in_milliseconds(start_time) > timeout) {
      on_timeout();
      is_timeout = true;
    }
  }

}
