/*
 * Resizes an image file with OpenCV, capping each dimension at a maximum, and writes the result to
 * a given path.
 */
using UnityEngine;
using OpenCVForUnity;
public class OpenCVImageUtils {

	public OpenCVImageUtils () {}
	public static string do_resize ( string src_path , string dest_path , int width , int height ) {
		Mat src_mat = Highgui.imread ( src_path );

		Size src_size = src_mat.size ();

		double dst_width  = src_size.width;
		double dst_height = src_size.height;

		// Each axis is capped on its own, so the aspect ratio can change: 400x100 with limits
		// 200x200 becomes 200x100. Smaller images keep their size.
		if ( src_size.width > width ) {
			dst_width = width;
		}

		if ( src_size.height > height ) {
			dst_height = height;
		}

		Mat img_resized = new Mat ();
		Imgproc.resize ( src_mat , img_resized , new Size ( dst_width , dst_height ) );


		Highgui.imwrite ( dest_path , img_resized );

		// Disposing frees the native memory held by both Mats.
		src_mat.Dispose ();
		img_resized.Dispose ();

		// リサイズしたパスを返す
		return dest_path;
	}

}
