using System;

public static class TimeUtils {

	public static int now_in_milliseconds()
	{
		return Environment.TickCount;
	}

	/// <summary>
	/// Milliseconds since start, right across the wrap of the tick count.
	/// </summary>
	public static int elapsed_in_milliseconds(int start)
	{
		return unchecked(Environment.TickCount - start);
	}
}
