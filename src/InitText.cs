/*
 * Keeps this RectTransform's anchored y at minus half its height. This is applied on Start and
 * again whenever A is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitText : MonoBehaviour {
    RectTransform TextPos;
    void Start () {
        TextPos = GetComponent<RectTransform>();
        InitTextPosition();
    }

    void Update () {
        if (Input.GetKeyDown(KeyCode.A)) {
            InitTextPosition();
        }
    }


    public void InitTextPosition() {

        // For example, a height of 80 gives y = -40, while x and z are kept.
        TextPos.anchoredPosition3D = new Vector3(TextPos.anchoredPosition3D.x , -TextPos.sizeDelta.y / 2, TextPos.anchoredPosition3D.z);
    }
}
