namespace LitJson {
	/// <summary>
	/// Objects to and from JSON through their public fields.
	/// </summary>
	public static class JsonFill {

		public static T create<T>(string json)
		{
			return JsonMapper.ToObject<T>(json);
		}

		public static string instance_to_json_string(object obj)
		{
			return JsonMapper.ToJson(obj);
		}
	}
}
