/*
 * Holds persisted app state and the user, stored as encrypted JSON in one text file. load either
 * restores it from that file or creates a fresh default and saves it.
 */
using UnityEngine;
using LitJson;
using Parse;


public class CoreStorable {

	private static readonly string storable_path = "Storable.txt";

    public ParseUserIntegrated user;
	public string auth_type = string.Empty;

	public string current_finder_path= "/sdcard/Download";

	public bool feed_everyplay_enabled;

	/// <summary>
	/// Creates the user on first access, so this getter never returns null.
	/// </summary>
	public ParseUserIntegrated get_user () {
		if ( user == null ) {
			user = new ParseUserIntegrated ();
		}

		return user;
	}

	public static CoreStorable load () {
		if ( file_io_unity.get_instance ().Exists ( storable_path ) ) {
			// ファイルがすでに存在する場合は読み込む
			string encrypted = file_io_unity.get_instance ().ReadText ( storable_path );
			// If decryption or JSON filling throws, the failure is reported and control falls
			// through to a new default, which overwrites the unreadable file.
			try {
				string json = encrypt_manager.get_instance ().decrypt ( encrypted );
				CoreStorable storable = JsonFill.create<CoreStorable> ( json );
				return storable;
			} catch {
				Rollbar.get_instance ().report_message (
					"Loading failed. " + file_io_unity.get_instance ().get_unity_path ( storable_path ) , "error" );
			}
		} 
		// 新規作成と上書きはここでやる
		CoreStorable st = new CoreStorable ();
		st.save ();

		return st;
	}

	/// <summary>
	/// Errors are reported rather than thrown, so callers can't tell whether the write succeeded.
	/// </summary>
	public void save () {
		try {
			string json = JsonFill.instance_to_json_string ( this );
			string encrypted = encrypt_manager.get_instance ().encrypt ( json );
			file_io_unity.get_instance ().WriteText ( storable_path , encrypted );
		} catch {
			Rollbar.get_instance ().report_message (
				"Save failed. " + file_io_unity.get_instance ().get_unity_path ( storable_path ) , "error" );
		}
	}
}
