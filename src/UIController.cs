/*
 * Shows or hides the TangKa panel and repositions its text whenever it is shown. Start toggles
 * TKIson from true to false, so the panel starts hidden. Update closes it whenever the Tangka scan
 * tip is visible, or when the Tiaoqiamu tip is visible while the panel is open.
 */
using UnityEngine;

public class UIController : MonoBehaviour
{
    public GameObject TangKa;

    public InitText _initText;
    public GameObject tips_Tangka;
    public GameObject tips_Tiaoqiamu;
    bool TKIson = true;
    void Start()
    {
        SetTangKa();
    }

    public void SetTangKa()
    {
        TKIson = !TKIson;
        TangKa.SetActive(TKIson);
        if (TKIson)
        {
            _initText.InitTextPosition();
        }
    }

    public void SetTangKa(bool ison)
    {
        TKIson = ison;
        TangKa.SetActive(TKIson);
        if (TKIson)
        {
            _initText.InitTextPosition();
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.B))
        {
            SetTangKa(true);
        }

        // B is checked before this, so pressing B while tips_Tangka is active opens and then
        // closes the panel in the same frame.
        if (tips_Tangka.activeInHierarchy == true || (tips_Tiaoqiamu.activeInHierarchy == true && TKIson == true))
        {
            SetTangKa(false);
            Debug.Log("关闭唐卡");
        }
    }
}
