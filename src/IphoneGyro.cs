using UnityEngine;

public class IphoneGyro: MonoBehaviour {
    public Transform target;
    void Update() {

        // A zero vector when both positions coincide makes LookRotation return identity.
        Vector3 vecTarget_to_me = target.position - transform.position;

        Quaternion monsterRoation = Quaternion.LookRotation(vecTarget_to_me);

        transform.rotation = monsterRoation;

 
    }
}
