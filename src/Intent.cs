using UnityEngine;

public static class Intent {

	/// <summary>
	/// Opens the store's page of the app, so the user can rate or upgrade it.
	/// </summary>
	public static void OpenRate(string identifier)
	{
		Application.OpenURL("market://details?id=" + identifier);
	}
}
