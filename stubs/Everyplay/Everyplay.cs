// Stand-in for the Everyplay SDK (gameplay recording service): recording state only. Recording
// starts only when the device is supported and ready (host hooks supported, ready).
public class Everyplay {
	public static bool supported = true, ready = true;
	static volatile bool recording;

	public static bool IsSupported() { return supported; }
	public static bool IsReadyForRecording() { return supported && ready; }
	public static bool IsRecording() { return recording; }

	public static void StartRecording() {
		if (IsReadyForRecording()) recording = true;
	}

	public static void StopRecording() { recording = false; }
}
