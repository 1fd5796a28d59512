using UnityEngine;
using Parse;
using LitJson;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

/// <summary>
/// Reads and writes the models in Parse and signs the user in. Callbacks run inside the returned
/// task, before it completes.
/// </summary>
public class ParseUtils {

	private static ParseUtils instance = null;

	public static ParseUtils get_instance()
	{
		if(instance == null){
			instance = new ParseUtils();
		}
		return instance;
	}

	public void init()
	{
		ParseClient.Initialize("YOUR_PARSE_APPLICATION_ID", "YOUR_PARSE_DOTNET_KEY");
	}

	public bool is_initialized()
	{
		return ParseClient.is_initialized;
	}

	/// <summary>
	/// "global": true reads everyone's objects, otherwise only the signed-in user's. "equal" is a
	/// dictionary of key to value; "limit", "skip"; "order-by-descending": "createdAt" or "updatedAt".
	/// </summary>
	private ParseQuery<ParseObject> query<T>(Dictionary<string, object> constraints)
	{
		var q = ParseObject.GetQuery(typeof(T).Name);
		constraints = constraints ?? new Dictionary<string, object>();
		object value;
		if(!(constraints.TryGetValue("global", out value) && (bool)value)){
			q = q.WhereEqualTo("user", ParseUser.CurrentUser);
		}
		if(constraints.TryGetValue("equal", out value)){
			foreach(var pair in (Dictionary<string, object>)value){
				q = q.WhereEqualTo(pair.Key, pair.Value);
			}
		}
		if(constraints.TryGetValue("order-by-descending", out value)){
			q = q.OrderByDescending((string)value);
		}
		if(constraints.TryGetValue("skip", out value)){
			q = q.Skip(Convert.ToInt32(value));
		}
		if(constraints.TryGetValue("limit", out value)){
			q = q.Limit(Convert.ToInt32(value));
		}
		return q;
	}

	private static T create<T>(ParseObject po) where T : ParseModel, new()
	{
		T model = new T();
		model.load(po);
		return model;
	}

	private static string error(Task t)
	{
		return t.Exception != null ? t.Exception.GetBaseException().Message : "canceled";
	}

	public Task get_list<T>(Action<List<T>> success, Action<string> failure, Dictionary<string, object> constraints = null) where T : ParseModel, new()
	{
		return query<T>(constraints).FindAsync().ContinueWith(t => {
			if(t.IsFaulted || t.IsCanceled){
				failure(error(t));
			}else{
				success(t.Result.Select(po => create<T>(po)).ToList());
			}
		});
	}

	/// <summary>
	/// Fetches the object a pointer names and gives it as a model.
	/// </summary>
	public Task get<T>(ParseObject parse_object, Action<T> success) where T : ParseModel, new()
	{
		return parse_object.FetchAsync().ContinueWith(t => {
			if(t.IsFaulted || t.IsCanceled){
				Debug.Log("get failed: " + error(t));
			}else{
				success(create<T>(t.Result));
			}
		});
	}

	/// <summary>
	/// The one object of the class; failure when there is none.
	/// </summary>
	public Task get<T>(Action<T> success, Action<string> failure) where T : ParseModel, new()
	{
		var constraints = new Dictionary<string, object>{ {"global", true} };
		return query<T>(constraints).FirstOrDefaultAsync().ContinueWith(t => {
			if(t.IsFaulted || t.IsCanceled){
				failure(error(t));
			}else if(t.Result == null){
				failure("no " + typeof(T).Name);
			}else{
				success(create<T>(t.Result));
			}
		});
	}

	public Task<int> get_count<T>(Dictionary<string, object> constraints) where T : ParseModel
	{
		return query<T>(constraints).CountAsync();
	}

	public Task file_upload(string path, Action<ParseFile> success, Action<string> failure)
	{
		return Task.Run(async () => {
			ParseFile file;
			try {
				file = new ParseFile(Path.GetFileName(path), File.ReadAllBytes(path));
				await file.SaveAsync();
			} catch(Exception e) {
				failure(e.Message);
				return;
			}
			success(file);
		});
	}

	/// <summary>
	/// Signs in with the sign-in service, then into Parse with its token, and keeps the user's
	/// details (id, name, picture) in the storable's integrated user.
	/// </summary>
	public void login_with_facebook(Action success, Action<string> failure)
	{
		FB.Init(() => {
			FB.Login("public_profile", login => {
				if(!string.IsNullOrEmpty(login.Error) || !FB.IsLoggedIn){
					failure(login.Error ?? "login canceled");
					return;
				}
				ParseFacebookUtils.LogInAsync(FB.UserId, FB.AccessToken, FB.AccessTokenExpiresAt).ContinueWith(t => {
					if(t.IsFaulted || t.IsCanceled){
						failure(error(t));
						return;
					}
					FB.API("/me", Facebook.HttpMethod.GET, me => {
						if(!string.IsNullOrEmpty(me.Error)){
							failure(me.Error);
							return;
						}
						JsonData data = JsonMapper.ToObject(me.Text);
						ParseUserIntegrated user = Core.get_instance().storable.get_user();
						user.id = (string)data["id"];
						user.name = (string)data["name"];
						FacebookUtils.get_instance().picture(user.id, success);
					});
				});
			});
		});
	}

	/// <summary>
	/// Writes the integrated user's name and picture onto the Parse user.
	/// </summary>
	public void update_user_by_integrated_user(Action success, Action<string> failure)
	{
		ParseUser user = ParseUser.CurrentUser;
		if(user == null){
			failure("not signed in");
			return;
		}
		ParseUserIntegrated integrated = Core.get_instance().storable.get_user();
		user["name"] = integrated.name;
		user["icon_url"] = integrated.icon_url;
		user.SaveAsync().ContinueWith(t => {
			if(t.IsFaulted || t.IsCanceled){
				failure(error(t));
			}else{
				success();
			}
		});
	}
}
