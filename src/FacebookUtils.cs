using UnityEngine;
using LitJson;
using System;

/// <summary>
/// Asks the sign-in service for what the app shows of a user.
/// </summary>
public class FacebookUtils {

	private static FacebookUtils instance = null;

	public static FacebookUtils get_instance()
	{
		if(instance == null){
			instance = new FacebookUtils();
		}
		return instance;
	}

	/// <summary>
	/// Puts the address of the user's profile picture in the integrated user, then calls done,
	/// whether or not the service answered.
	/// </summary>
	public void picture(string user_id, Action done)
	{
		FB.API("/" + user_id + "/picture?redirect=false", Facebook.HttpMethod.GET, result => {
			if(string.IsNullOrEmpty(result.Error)){
				JsonData data = JsonMapper.ToObject(result.Text);
				Core.get_instance().storable.get_user().icon_url = (string)data["data"]["url"];
			}else{
				Debug.Log("picture failed: " + result.Error);
			}
			done();
		});
	}
}
