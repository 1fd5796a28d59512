/*
 * A managed wrapper around a native OpenCV MOG2 background subtractor. Each constructor calls a
 * native factory in the opencvforunity library and passes the returned pointer to the
 * BackgroundSubtractor base, which keeps it as nativeObj. Dispose frees that native object through
 * the matching delete export, then hands off to the base class.
 */
using System;
using System.Runtime.InteropServices;
using OpenCVForUnity;

namespace OpenCVForUnity
{

    // C++: class BackgroundSubtractorMOG2

    public class BackgroundSubtractorMOG2 : BackgroundSubtractor
    {

        /// <summary>
        /// Lets a derived type wrap a pointer it already has without creating a new native object.
        /// </summary>
        protected BackgroundSubtractorMOG2(IntPtr addr) : base(addr) { }


        //
        // C++:   BackgroundSubtractorMOG2()
        //

        public BackgroundSubtractorMOG2() : base(video_BackgroundSubtractorMOG2_BackgroundSubtractorMOG2_10()) { }

        //
        // C++:   BackgroundSubtractorMOG2(int history, float varThreshold, bool bShadowDetection = true)
        //

        public BackgroundSubtractorMOG2(int history, float varThreshold, bool bShadowDetection) : base(video_BackgroundSubtractorMOG2_BackgroundSubtractorMOG2_11(history, varThreshold, bShadowDetection)) { }

        /// <summary>
        /// This overload maps to a separate native entry point that takes no shadow-detection flag,
        /// leaving that setting to the native side.
        /// </summary>
        public BackgroundSubtractorMOG2(int history, float varThreshold) : base(video_BackgroundSubtractorMOG2_BackgroundSubtractorMOG2_12(history, varThreshold)) { }

        #region DllImport


        /// <summary>
        /// Every import uses Cdecl and the opencvforunity library. The signatures must match the
        /// exported C functions, or the calls fail to resolve or pass wrong arguments.
        /// </summary>
        [DllImport("opencvforunity", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr video_BackgroundSubtractorMOG2_BackgroundSubtractorMOG2_10();

        [DllImport("opencvforunity", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr video_BackgroundSubtractorMOG2_BackgroundSubtractorMOG2_11(int history, float varThreshold, bool bShadowDetection);

        [DllImport("opencvforunity", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr video_BackgroundSubtractorMOG2_BackgroundSubtractorMOG2_12(int history, float varThreshold);

        // C++:  void delete(__int64 obj)
        [DllImport("opencvforunity", CallingConvention = CallingConvention.Cdecl)]
        private static extern void video_BackgroundSubtractorMOG2_delete(IntPtr nativeObj);


        #endregion


        #region Dispose

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                }
                // The native delete runs only when IsEnabledDispose is set. The pointer is then
                // zeroed, so a second Dispose skips the delete.
                if (IsEnabledDispose)
                {
                    if (nativeObj != IntPtr.Zero)
                        video_BackgroundSubtractorMOG2_delete(nativeObj);
                    nativeObj = IntPtr.Zero;
                }
            }
            finally
            {
                // Placing this in finally means the base cleanup still runs if the native delete
                // throws.
                base.Dispose(disposing);
            }
        }

        #endregion

    }
}
