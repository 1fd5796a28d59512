/*
 * Model derived from ParseModel with one static instance slot and a debug message field.
 */
using UnityEngine;
using Parse;

public class TouristicGlobal : ParseModel {

	public static TouristicGlobal instance = null;

	public string debug_message = "first launch";

}
