/*
 * Model derived from ParseModel that points to an app and a panorama.
 */
using UnityEngine;
using Parse;

public class TouristicVisitor : ParseModel {
	
	public ParseObject app;
	public ParseObject panorama;
	
}
