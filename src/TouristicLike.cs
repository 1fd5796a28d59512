/*
 * Model derived from ParseModel that records a class name and an id.
 */
using UnityEngine;
using Parse;

public class TouristicLike : ParseModel {
	
	public string class_name = string.Empty;
	public string class_id = string.Empty;
	
}
