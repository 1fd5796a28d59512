/*
 * Flattens objects into a static string dictionary keyed by dotted paths and fills {{path}}
 * placeholders in text from it. update_with_instance walks public fields and then properties,
 * storing ints, floats, bools and strings as text. Lists are expanded by index, and other objects
 * are walked with the member name appended. Entries persist between calls, and later writes
 * overwrite earlier ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Text.RegularExpressions;
using System.Reflection;
using System;

public class uGUIDictionary {
	public static Dictionary<string, string> dictionary = new Dictionary<string, string>();

	public static void update(string key, string v) {
		dictionary[key] = v;
	}
	public static void update_with_instance(object instance, string parent="") {
		Type tp = instance.GetType();
		
		FieldInfo[] fields = tp.GetFields();
		foreach(FieldInfo field in fields) {
			string key = field.Name;
			// A field name inside a member player gives player.name; top-level keys have no
			// prefix.
			if(parent!= string.Empty) {
				key = parent + "." + key;
			}
			object value = field.GetValue(instance);
			// Null members add nothing, so an earlier value under that key stays.
			if(value == null) {
				continue;
			}
			
			if(field.FieldType.Name == "Int32") {
				update(key, ((int)value).ToString());
			} else if(field.FieldType.Name == "Single") {
				update(key, ((float)value).ToString());
			} else if(field.FieldType.Name == "Boolean") {
				update(key, ((bool)value).ToString());
			} else if(field.FieldType.Name == "String") {
				update(key, (string)value);
			} else if(field.FieldType.Name=="List`1" || (field.FieldType.BaseType != null && field.FieldType.BaseType.Name == "List`1")) {
				update_dictionary_with_list(value, field, key);
			} else if(!tp.IsValueType || field.FieldType != tp) {
				update_with_instance(value, key);
			}
			
		}
		
		PropertyInfo[] properties = tp.GetProperties();
		foreach(PropertyInfo property in properties) {
			string key = property.Name;
			if(parent!=string.Empty) {
				key = parent+"."+key;
			}
			// Indexers need arguments to read, so they are skipped.
			if(property.GetIndexParameters().Length > 0) {
				continue;
			}
			object value = property.GetValue(instance, null);
			if(value == null) {
				continue;
			}
			
			
			if(property.PropertyType.Name == "Int32") {
				update(key, ((int)value).ToString());
			} else if(property.PropertyType.Name == "Single") {
				update(key, ((float)value).ToString());
			} else if(property.PropertyType.Name == "Boolean") {
				update(key, ((bool)value).ToString());
			} else if(property.PropertyType.Name == "String") {
				update (key, (string)value);
			} else if(property.PropertyType.Name=="List`1" || (property.PropertyType.BaseType != null && property.PropertyType.BaseType.Name=="List`1")) {
				update_dictionary_with_list(value, property, key);
			} else if(!tp.IsValueType || property.PropertyType != tp) {
				update_with_instance(value,key);
			}
			
		}
	}
	
	static void update_dictionary_with_list(object instance, FieldInfo field, string parent) {
		IList list = (IList)instance;
		int count = list.Count;
		if(count == 0) {
			return;
		}
		
		for(int i=0;i<count;++i) {
			object sub_instance = list[i];
			// Items are keyed by index, e.g. items.0.name and items.1.name; an empty list adds
			// nothing.
			update_with_instance(sub_instance, parent+"."+i.ToString());
		}
		
	}
	
	static void update_dictionary_with_list(object instance, PropertyInfo property, string parent) {
		IList list = (IList)instance;
		int count = list.Count;
		if(count == 0) {
			return;
		}
		
		for(int i=0;i<count;++i) {
			object sub_instance = list[i];
			update_with_instance(sub_instance, parent+"."+i.ToString());
		}
	}
	public static string replace_text_with_dictionary(string text) {
		// The lazy .*? stops at the first closing braces, so {{a}} and {{b}} give two keys, not
		// one spanning both.
		Regex helper = new Regex("{{(?<key>.*?)}}");
		
		MatchCollection matches = helper.Matches(text);
		foreach(Match match in matches) {
			string key = match.Groups["key"].Value;
			
			if(!dictionary.ContainsKey(key)) {
				continue;
			}
			
			string raw_key = "{{"+key+"}}";
			
			// Replace swaps every copy of the placeholder at once; unknown keys stay in the text
			// as they were.
			text = text.Replace(raw_key, dictionary[key]);
		}
		
		return text;
	}
}
