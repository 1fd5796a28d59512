using UnityEngine;
using LitJson;
using System;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;

/// <summary>
/// Sends messages to Rollbar's item API, off the main thread. Errors are only logged. A message
/// reported before init is held, and sent once init has given the token and environment.
/// </summary>
public class Rollbar {

	/// <summary>
	/// The address items are posted to.
	/// </summary>
	public static string endpoint = "https://api.rollbar.com/api/1/item/";

	private static Rollbar instance = null;
	private static readonly HttpClient client = new HttpClient();

	private string access_token = string.Empty;
	private string environment = string.Empty;
	private List<string[]> pending = new List<string[]>();

	public static Rollbar get_instance()
	{
		if(instance == null){
			instance = new Rollbar();
		}
		return instance;
	}

	/// <summary>
	/// The app id is not part of an item: the token names the project.
	/// </summary>
	public void init(string app_id, string access_token, string environment)
	{
		this.access_token = access_token;
		this.environment = environment;
		List<string[]> held = pending ?? new List<string[]>();
		pending = null;
		foreach(string[] message in held){
			report_message(message[0], message[1]);
		}
	}

	public Task report_message(string message, string level)
	{
		if(pending != null){
			pending.Add(new string[]{ message, level });
			return Task.CompletedTask;
		}
		var item = new Dictionary<string, object>{
			{"access_token", access_token},
			{"data", new Dictionary<string, object>{
				{"environment", environment},
				{"level", level},
				{"body", new Dictionary<string, object>{
					{"message", new Dictionary<string, object>{ {"body", message} }},
				}},
			}},
		};
		string json = JsonMapper.ToJson(item);
		string url = endpoint;
		return Task.Run(async () => {
			try {
				var response = await client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"));
				Debug.Log("Rollbar: " + (int)response.StatusCode);
			} catch(Exception e) {
				Debug.Log("Rollbar failed: " + e.Message);
			}
		});
	}
}
