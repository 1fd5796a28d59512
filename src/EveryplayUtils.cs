/// <summary>
/// Records gameplay through Everyplay when the device supports it.
/// </summary>
public class EveryplayUtils {

	private static EveryplayUtils instance = null;

	public static EveryplayUtils get_instance()
	{
		if(instance == null){
			instance = new EveryplayUtils();
		}
		return instance;
	}

	/// <summary>
	/// Both checks must pass; start_recording relies on this and also skips a second start while a
	/// recording runs.
	/// </summary>
	public bool is_ready_for_recording()
	{
		return Everyplay.IsSupported() && Everyplay.IsReadyForRecording();
	}

	public bool is_recording()
	{
		return Everyplay.IsRecording();
	}

	public void start_recording()
	{
		if(is_ready_for_recording() && !is_recording()){
			Everyplay.StartRecording();
		}
	}

	/// <summary>
	/// Without a running recording this does nothing, so extra calls have no effect.
	/// </summary>
	public void complete_recording()
	{
		if(is_recording()){
			Everyplay.StopRecording();
		}
	}
}
