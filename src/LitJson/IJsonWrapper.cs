/*
 * Defines the JSON value kinds and the interface for a value that can hold any of them. Because it
 * is both an IList and an IDictionary, one object can stand for an array or an object. It also
 * carries type checks, typed getters and setters, and serialization to a string or a JsonWriter.
 * None is the zero default, the kind before any type has been set.
 */
using System.Collections;

namespace LitJson {
	public enum JsonType {
		None = 0,
		Dictionary = 1,
		Array = 2,
		String = 3,
		Int = 4,
		Long = 5,
		Double = 6,
		Boolean = 7,
	}

	public interface IJsonWrapper : IList, IDictionary {
		bool IsArray { get; }
		bool IsBoolean { get; }
		bool IsDouble { get; }
		bool IsInt { get; }
		bool IsLong { get; }
		bool IsObject { get; }
		bool IsString { get; }

		bool GetBoolean();
		double GetDouble();
		int GetInt();
		JsonType GetJsonType();
		long GetLong();
		string GetString();

		void SetBoolean(bool val);
		void SetDouble(double val);
		void SetInt(int val);
		void SetJsonType(JsonType type);
		void SetLong(long val);
		void SetString(string val);

		string ToJson();
		void ToJson(JsonWriter writer);
	}
}
