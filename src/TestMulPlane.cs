/*
 * On each NextPlane click, rebuilds a 4x4 matrix from the 16-element matrixRawArray. It then takes
 * position and rotation from that matrix, shows the position in tipWarning and moves plane there.
 */
using UnityEngine;
using HiAR;
using System;
using UnityEngine.UI;

public class TestMulPlane : MonoBehaviour {
    private float[] matrixRawArray = new float[16];

    Matrix4x4 mat;

    Vector3 pos;
    Quaternion rot;

    public GameObject plane;
    public Text tipWarning;

    void Start() {
        mat = new Matrix4x4();
    }

    void OnGUI() {
        if (GUI.Button(new Rect(320, 50, 200, 200), "NextPlane")) {
            // Any exception in these steps is caught and ignored, so the click just stops at the
            // failing step.
            try {
              
                    mat = MathFunctions.MatrixFromFloatArray(matrixRawArray);
                    Debug.Log("Mat =="+mat.ToString());
                    pos = MathFunctions.PositionFromMatrix(mat);
                    rot = MathFunctions.QuaternionFromMatrix(mat);

                    Debug.Log("Pos==" + pos);

                    tipWarning.text = pos.ToString();

                    plane.transform.position = pos;
                    plane.transform.rotation = rot;
                
                // Runs on every click after the plane moves, so tipWarning ends up showing this
                // fixed message instead of the position.
                Debug.LogError("未完成下一个平面");
                tipWarning.text = "未完成下一个平面 ";
            }
            catch (Exception)
            {

            }

        }
    }
}
