using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays movies onto objects with MediaPlayerCtrl and releases every player it made.
/// </summary>
public class EasyMovieTextureManager {

	private static EasyMovieTextureManager instance = null;
	private List<MediaPlayerCtrl> players = new List<MediaPlayerCtrl>();

	public static EasyMovieTextureManager get_instance()
	{
		if(instance == null){
			instance = new EasyMovieTextureManager();
		}
		return instance;
	}

	/// <summary>
	/// Puts a player of path on target; with use_target_material the movie goes onto the target's
	/// material. stream marks a path that is a network address.
	/// </summary>
	public void load_and_play(string path, bool loop, bool auto_play, GameObject target, bool stream, bool use_target_material)
	{
		MediaPlayerCtrl player = target.GetComponent<MediaPlayerCtrl>();
		if(player == null){
			player = target.AddComponent<MediaPlayerCtrl>();
		}
		player.m_bLoop = loop;
		player.m_bAutoPlay = auto_play;
		if(use_target_material){
			player.m_TargetMaterial = new GameObject[]{ target };
		}
		player.m_strFileName = path;
		player.Load(path);
		if(auto_play){
			player.Play();
		}
		if(!players.Contains(player)){
			players.Add(player);
		}
	}

	public void on_destroy()
	{
		foreach(MediaPlayerCtrl player in players){
			if(player != null){
				player.Stop();
				player.UnLoad();
			}
		}
		players.Clear();
	}
}
