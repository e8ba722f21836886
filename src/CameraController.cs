/*
 * Shows one of two scene objects, ShaiDaFo or Comp, and switches SLAM and gyroscope on or off
 * through the HiAR engine and a GyroController on this GameObject. Each Check helper turns one
 * enum value into a single engine or controller call. open1 only records a gyro and species choice
 * in _gyro and _specie, and SetOBJ applies that choice later, so SetOBJ must run after open1 for
 * it to take effect. open2 and back apply their settings at once. back also hides both objects,
 * turns gyro and SLAM off, turns build recognition back on and notifies the current Android
 * activity.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    #region Public Properties
    public GameObject Comp = null;
    public GameObject ShaiDaFo = null;
    public HiAREngineMonoBehaviour _hiar = null;
    SPECIES _species;

    SPECIES _specie;
    /// <summary>
    /// Starts with SLAM off and is only read by the log line in SetOBJ.
    /// </summary>
    SLAMISON _slam = SLAMISON.SLAM_OFF;
    GYROSCOPESTATE _gyro = GYROSCOPESTATE.GyroScopeState_OFF;
    #endregion

    #region Methods

    private void CheckSlamMode(SLAMISON ison)
    {
        switch (ison)
        {
            case SLAMISON.SLAM_ON:
                _hiar.SetSlamState(true);
                break;
            case SLAMISON.SLAM_OFF:
                _hiar.SetSlamState(false);
                break;
            default:
                break;
        }
    }

    private void CheckGyroscopestateMode(GYROSCOPESTATE ison)
    {
        // Requires a GyroController on the same GameObject. It is looked up again on every call.
        GyroController Gyroscopestate_ctrl = this.GetComponent<GyroController>();

        switch (ison)
        {
            case GYROSCOPESTATE.GyroScopeState_ON:
                Gyroscopestate_ctrl.SetGyroEnable(true);
                break;
            case GYROSCOPESTATE.GyroScopeState_OFF:
                Gyroscopestate_ctrl.SetGyroEnable(false);
                break;
            default:
                break;
        }
    }


    public void CheckSpeciesMode(SPECIES spe)
    {
        switch (spe)
        {
            case SPECIES.ShaiDaFo:
                SetActiveState(ShaiDaFo, true);
    

                SetActiveState(Comp, false);

                // Only this case sets the main camera depth. The other cases leave it at its last
                // value.
                Camera.main.depth = 1;

                break;
            case SPECIES.ActComp:
                SetActiveState(ShaiDaFo, false);
                SetActiveState(Comp, true);
                break;
            // NULL hides both objects, which is how back clears the scene.
            case SPECIES.NULL:
                SetActiveState(ShaiDaFo, false);
                SetActiveState(Comp, false);
               break;

            default:
                break;
        }
       

    }

    public void setShaiDaFo()
    {
        SetActiveState(ShaiDaFo,true);
       
    }

    public void SetOBJ()
    {
        CheckSpeciesMode(_specie);
        CheckGyroscopestateMode(_gyro);

        Debug.Log("unity================sla:" + _slam + "   gyrp:" + _gyro +"   specie"+ _specie);
    }

    public void open1()
    {
            // Only stores the choice. Nothing is shown or enabled until SetOBJ runs.
            _gyro = GYROSCOPESTATE.GyroScopeState_ON;
            _specie = SPECIES.ShaiDaFo;
            _hiar.SetBuildReco(false);
    }

    public void open2()
    {
            _hiar.SetBuildReco(true);
              
           
            // SLAM goes on while the gyro goes off before Comp is shown, so open2 leaves the
            // opposite tracking setup from open1 followed by SetOBJ.
            CheckSlamMode(SLAMISON.SLAM_ON);
            CheckGyroscopestateMode(GYROSCOPESTATE.GyroScopeState_OFF);
            CheckSpeciesMode(SPECIES.ActComp);

    }

    public void back()
    {

        CheckSpeciesMode(SPECIES.NULL);

        CheckGyroscopestateMode(GYROSCOPESTATE.GyroScopeState_OFF);
        CheckSlamMode(SLAMISON.SLAM_OFF);
        _hiar.SetBuildReco(true);

        // Calls the current activity's message method with "1". This works only in an Android
        // player.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
        jo.Call("message", "1"); 

    }

    /// <summary>
    /// obj must be non-null. The method always returns true, and no caller here reads the result.
    /// </summary>
    public bool SetActiveState(GameObject obj, bool state)
    {
        obj.SetActive(state);
        return true;
    }
    #endregion
}
