// Stand-in for OpenCV for Unity's BackgroundSubtractor: the base that holds the native object
// pointer of BackgroundSubtractorMOG2 (src/OpenCVForUnity) and releases it through Dispose(bool).
using System;

namespace OpenCVForUnity {
	public class BackgroundSubtractor : IDisposable {
		protected IntPtr nativeObj;
		public bool IsEnabledDispose = true;

		protected BackgroundSubtractor(IntPtr addr) {
			if (addr == IntPtr.Zero) throw new ArgumentException("The native object is null.");
			nativeObj = addr;
		}

		~BackgroundSubtractor() { Dispose(false); }

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing) { }
	}
}
