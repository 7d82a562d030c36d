/*
 * Keeps a fixed visible world width for an orthographic camera by recomputing its half-height
 * whenever the screen size changes.
 */
using UnityEngine;

public class CameraResize : MonoBehaviour
{

    public float mFixedWidth = 640f / 100;
    private Vector2 mLastScreenSize;
    public Camera mCamera;

    // Use this for initialization

    void Awake()
    {
        mLastScreenSize = new Vector2(Screen.width, Screen.height);
        if (mCamera == null) mCamera = Camera.main;
    }
    void Update()
    {
        var screenSize = new Vector2(Screen.width, Screen.height);
        if (mLastScreenSize != screenSize)
        {
            mLastScreenSize = screenSize;
            UpdateCameraInfo(mCamera);
        }
    }

    public void UpdateCameraInfo(Camera camera)
    {
        // Example: 1080x1920 gives a ratio of 1.778 and a height of 11.38 units for width 6.4, so
        // orthographicSize is 5.69.
        var cameraRatio = ((float)Screen.height)/Screen.width;
        var cameraHeight = cameraRatio * mFixedWidth;
        
        camera.orthographicSize = cameraHeight / 2;
    }
}
