/*
 * A Unity component that, on Start, loads a fixed JPEG with OpenCV, resizes it to 200 by 100 and
 * saves it as PNG.
 */
using OpenCVForUnity;
using UnityEngine;

public class CVConvertImage : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
        apply();
	}

    private void Update()
    {
        
    }

    private void apply()
    {
        Mat img = Highgui.imread("/Users/jalveza/Downloads/tmp.jpg");
        // The source and destination are the same Mat, so the resized pixels replace the loaded
        // image.
        Imgproc.resize(img, img, new Size(200, 100));

        Highgui.imwrite("/Users/jalveza/Downloads/tmp.png", img);
    }
}
