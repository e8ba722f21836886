/*
 * Collects a SLAM mode and an init type from text fields or dropdowns. When the button is clicked,
 * it stores both in PlayerPrefs under slamMode and initType and loads scene "1". Until the user
 * changes them, slamMode is 2 and initType is 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Setting : MonoBehaviour
{
    public InputField inputSlamMode;
    public InputField inputInitType;

    public Button nextScene;
    public Text waring;

    public Dropdown initType_drop;
    public Dropdown  slamMode_drop;
    
    int slamMode;
    int initType;


    // Use this for initialization
    void Start()
    {
        initType = 1;

        slamMode = 2;

        inputSlamMode.onValueChanged.AddListener(OnSlamModeChange);
        inputInitType.onValueChanged.AddListener(OnInitTypeChange);

    }

    // Update is called once per frame
    void Update()
    {
    }


    void OnSlamModeChange(string s)
    {
        // Reads the field itself rather than s. If the text does not parse, TryParse sets slamMode
        // to 0.
        int.TryParse(inputSlamMode.text, out slamMode);
        Debug.Log("ChangeSlamMode===" + slamMode);
    }

    void OnInitTypeChange(string s)
    {
        int.TryParse(inputInitType.text, out initType);
        // Only the text path clamps. Typing 5 stores 2 and -3 stores 0, while dropdown values are
        // taken as they are.
        initType = Mathf.Clamp(initType, 0, 2);
        Debug.Log("ChangInitType===" + initType);
    }
    
    public void OnClickButton()
    {
        PlayerPrefs.SetInt("slamMode", slamMode);
        PlayerPrefs.SetInt("initType", initType);
       
        // Loads scene "1" by name, so that scene must be in the build settings.
        SceneManager.LoadScene("1");
    }
    

    public void OnDropDownValueInitTypeChange()
    {
		Debug.Log(initType_drop.value);
		initType = initType_drop.value;
    }

	public void OnDropDownValueSlamMode()
    {
        Debug.Log(slamMode_drop.value);
        slamMode = slamMode_drop.value;
	}


    
}
