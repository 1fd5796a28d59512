// Stand-in for OpenCV for Unity (the image library): Mat, Size, Highgui.imread/imwrite and
// Imgproc.resize, doing the real work with SixLabors.ImageSharp. A Mat holds a 3-channel 8-bit
// image, as imread's default colour mode gives; a file that can't be read gives an empty Mat.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Bmp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace OpenCVForUnity {
	public class Size {
		public double width, height;

		public Size(double width, double height) {
			this.width = width;
			this.height = height;
		}
	}

	public class Mat : IDisposable {
		internal Image<Rgb24> image;

		public Mat() { }

		public Size size() { return image == null ? new Size(0, 0) : new Size(image.Width, image.Height); }

		public void Dispose() {
			if (image != null) image.Dispose();
			image = null;
		}
	}

	public static class Highgui {
		public static Mat imread(string filename) {
			var mat = new Mat();
			try { mat.image = Image.Load<Rgb24>(filename); }
			catch (Exception e) when (e is IOException || e is UnknownImageFormatException || e is InvalidImageContentException || e is UnauthorizedAccessException) { }
			return mat;
		}

		// Encodes by the file's extension (png, jpg/jpeg at OpenCV's quality 95, bmp); false
		// when there is no image, no encoder for the extension, or the file can't be written.
		public static bool imwrite(string filename, Mat img) {
			if (img == null || img.image == null) return false;
			IImageEncoder encoder;
			switch (Path.GetExtension(filename).ToLowerInvariant()) {
				case ".png": encoder = new PngEncoder(); break;
				case ".jpg": case ".jpeg": encoder = new JpegEncoder { Quality = 95 }; break;
				case ".bmp": encoder = new BmpEncoder(); break;
				default: return false;
			}
			try { img.image.Save(filename, encoder); return true; }
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { return false; }
		}
	}

	public static class Imgproc {
		// Bilinear, as OpenCV's default INTER_LINEAR; dst may be src.
		public static void resize(Mat src, Mat dst, Size dsize) {
			if (src == null || src.image == null) throw new ArgumentException("resize: the source image is empty.");
			int width = (int)dsize.width, height = (int)dsize.height;
			if (width <= 0 || height <= 0) throw new ArgumentException("resize: the size must be positive.");
			Image<Rgb24> resized = src.image.Clone(c => c.Resize(width, height, KnownResamplers.Triangle));
			if (dst.image != null) dst.image.Dispose();
			dst.image = resized;
		}
	}
}
