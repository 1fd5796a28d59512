/// <summary>
/// The signed-in user's details from the sign-in service, kept in Storable.txt.
/// </summary>
public class ParseUserIntegrated {

	public string id = string.Empty;
	public string name = string.Empty;
	public string icon_url = string.Empty;

}
