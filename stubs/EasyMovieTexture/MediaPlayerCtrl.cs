// Stand-in for EasyMovieTexture (the video decoder): the MediaPlayerCtrl component keeps the
// player's settings and state only; it decodes nothing, so a playing video never reaches END.
using UnityEngine;

public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

public class MediaPlayerCtrl : MonoBehaviour {
	public string m_strFileName;
	public GameObject[] m_TargetMaterial;
	public bool m_bLoop;
	public bool m_bAutoPlay = true;

	MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;

	// Like the component, it loads the file it was given before it started.
	void Start() {
		if (state == MEDIAPLAYER_STATE.NOT_READY && !string.IsNullOrEmpty(m_strFileName)) Load(m_strFileName);
	}

	public void Load(string strFileName) {
		m_strFileName = strFileName;
		state = string.IsNullOrEmpty(strFileName) ? MEDIAPLAYER_STATE.ERROR : MEDIAPLAYER_STATE.READY;
		if (state == MEDIAPLAYER_STATE.READY && m_bAutoPlay) Play();
	}

	public void Play() {
		if (state != MEDIAPLAYER_STATE.NOT_READY && state != MEDIAPLAYER_STATE.ERROR) state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Stop() {
		if (state == MEDIAPLAYER_STATE.PLAYING || state == MEDIAPLAYER_STATE.PAUSED) state = MEDIAPLAYER_STATE.STOPPED;
	}

	public void UnLoad() { state = MEDIAPLAYER_STATE.NOT_READY; }

	public MEDIAPLAYER_STATE GetCurrentState() { return state; }
}
