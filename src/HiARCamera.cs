/*
 * Sets up a per-eye AR camera and, in split-screen mode, moves it each frame from the tracked
 * pose. initCamera must run first: it finds the engine component and fixes the projection. When
 * split-screen is on, it also loads fixed per-eye calibration matrices. LateUpdate then timestamps
 * the frame and calls ApplyTracking, which combines the engine's pose with this eye's matrix. The
 * render callbacks invert back-face culling while the content is mirrored on exactly one axis.
 */
using UnityEngine;
using HiAR;

public class HiARCamera : MonoBehaviour
{
    private const string LogTag = "HiARCamera ==";

    public Eye eye;
    protected float timeLastUpdate = 0;
    protected float timeTrackingLost;
    protected Vector3 arPosition = Vector3.zero;
    protected Quaternion arRotation = Quaternion.identity;
    protected bool arVisible = false;
    protected Matrix4x4 left = new Matrix4x4();
    protected Matrix4x4 right = new Matrix4x4();
    protected Matrix4x4 optical = new Matrix4x4();

    private HiAREngineMonoBehaviour hiarEngine;

    public bool initCamera(float nearClipPlane, float farClipPlane, Matrix4x4 projectionMatrix, bool opticalOut)
    {
        Camera cam = transform.gameObject.GetComponent<Camera>();

        // Requires a GameObject named HiARCamera that carries HiAREngineMonoBehaviour; otherwise
        // this line throws.
        hiarEngine = GameObject.Find("HiARCamera").GetComponent<HiAREngineMonoBehaviour>();
        cam.orthographic = false;
        cam.nearClipPlane = nearClipPlane;
        cam.farClipPlane = farClipPlane;
        cam.projectionMatrix = projectionMatrix;
        // Nothing is cleared, and depth 2 draws after lower-depth cameras, so this camera renders
        // over their image.
        cam.clearFlags = CameraClearFlags.Nothing;
        cam.depth = 2;
        cam.transform.position = Vector3.zero;
        cam.transform.rotation = Quaternion.identity;
        cam.transform.localScale = Vector3.one;

        int m = 0x40000000;
        // Clears the bit in m. OR-ing sets the bit first, so subtracting m removes only that bit
        // and never borrows from the others. A mask that starts with the bit set or clear ends up
        // the same.
        cam.cullingMask = (cam.cullingMask | m) - m;

        if (hiarEngine.useSpliteScreen)
        {
            CalibrateMatrix();
        }
        return true;
    }

    private void CalibrateMatrix()
    {
        // Fixed calibration transforms used in ApplyTracking. Row 3 is (0,0,0,1), so each one is
        // an affine transform.
        left = new Matrix4x4();
        right = new Matrix4x4();

        right.SetRow(0, new Vector4(0.99619f, 0.08128f, -0.03168f, -0.03525f));
        right.SetRow(1, new Vector4(-0.08192f, 0.99619f, -0.02015f, 0.01009f));
        right.SetRow(2, new Vector4(0.02992f, 0.02267f, 0.99905f, 0.03717f));
        right.SetRow(3, new Vector4(0, 0, 0, 1.0f));

        left.SetRow(0, new Vector4(0.99862f, -0.02445f, -0.04638f, 0.03218f));
        left.SetRow(1, new Vector4(0.02352f, 0.99951f, -0.02033f, 0.006f));
        left.SetRow(2, new Vector4(0.04686f, 0.01921f, 0.99872f, 0.05565f));
        left.SetRow(3, new Vector4(0, 0, 0, 1.0f));

        right.SetRow(0, new Vector4(0.99822f, -0.01961f, -0.05627f, -0.03071f));
        right.SetRow(1, new Vector4(0.01743f, 0.99813f, -0.03865f, 0.00986f));
        right.SetRow(2, new Vector4(0.05693f, 0.0376f, 0.9967f, 0.06346f));
        right.SetRow(3, new Vector4(0, 0, 0, 1.0f));

        left.SetRow(0, new Vector4(0.99822f, -0.01961f, -0.05627f, 0.03429f));
        left.SetRow(1, new Vector4(0.01743f, 0.99813f, -0.03865f, 0.00986f));
        left.SetRow(2, new Vector4(0.05693f, 0.0376f, 0.9967f, 0.06346f));
        left.SetRow(3, new Vector4(0, 0, 0, 1.0f));


        Debug.Log("left" + left.ToString());
        Debug.Log("right" + right.ToString());
    }
    private void OnPreRender()
    {
        // True when exactly one axis is flipped. A single mirror reverses triangle winding, so
        // back-face culling must be inverted to keep the visible faces.
        if ((HiAREngine.ContentFlipH && !HiAREngine.ContentFlipV) || (!HiAREngine.ContentFlipH && HiAREngine.ContentFlipV))
            GL.SetRevertBackfacing(true);
    }

    private void OnPostRender()
    {
        // Restores the default after this camera renders, so the inverted state does not carry
        // into later rendering.
        if ((HiAREngine.ContentFlipH && !HiAREngine.ContentFlipV) || (!HiAREngine.ContentFlipH && HiAREngine.ContentFlipV))
            GL.SetRevertBackfacing(false);
    }

    /// <summary>
    /// Updates tracking logic
    /// </summary>    
    private void UpdateTracking()
    {
        timeLastUpdate = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// Applies the tracking to this object so that it adjusts as the real world does
    /// </summary>
    protected virtual void ApplyTracking()
    {
        if (!hiarEngine)
            return;
        if (hiarEngine.useSpliteScreen && !arVisible)
        {
            optical = hiarEngine.matPos;
            Matrix4x4 matrix4x4;
            matrix4x4 = new Matrix4x4();
            // Multiplies this eye's calibration onto the engine pose, then inverts the product.
            // The position and rotation for this camera are read from the result.
            if (eye == Eye.LeftEye)
            {
                matrix4x4 = (left * optical).inverse;
            }
            if (eye == Eye.RightEye)
            {
                matrix4x4 = (right * optical).inverse;
            }
            transform.localPosition = MathFunctions.PositionFromMatrix(matrix4x4);
            transform.localRotation = MathFunctions.QuaternionFromMatrix(matrix4x4);
        }
    }
    public void LateUpdate()
    {
        if (Application.isPlaying)
        {
            UpdateTracking();
            ApplyTracking();
        }
    }

}
