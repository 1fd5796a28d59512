/*
 * Fetches a remote version description and asks for an upgrade when the running build is older.
 * create loads the JSON on a worker task, fills an instance, compares its major with current and
 * stores it in the static active. prompt reads active, so it needs a completed create first; it
 * then runs the custom action or opens the store page.
 */
using UnityEngine;
using System;
using LitJson;

public class ElravexVersion {
	public int major;
	
	private bool need_upgrade;
	
	public Action action;
	public string identifier = string.Empty;

	public static ElravexVersion active = null;

	public void check(int current) {
		if(current < major)  {
			need_upgrade = true;
		}
	}

	public void prompt() {
		if(active.need_upgrade) {
			if(action != null) {
				action();
			} else {
				active.redirect_to_store();
			}
		}
	}


	public void redirect_to_store() {
		Intent.OpenRate(identifier);
	}

	public static void create(string version_txt_url, int current, System.Action action) {
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}

		HttpTask.get_async(version_txt_url).ContinueWith(t=>{
			if(t.IsCanceled || t.IsFaulted) {
				return;
			}
			
			try {
				ElravexVersion version = JsonFill.create<ElravexVersion>(t.Result);
				version.action = action;
				version.check(current);
				ElravexVersion.active = version;
			} catch(JsonException) {
				Debug.Log( "Excepted");
			}
		});
	}

}
