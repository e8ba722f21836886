/*
 * Each frame rotates this transform so its forward axis points at target's position.
 */
using UnityEngine;

public class IphoneGyro: MonoBehaviour {
    public Transform target;
    void Update() {

        Vector3 vecMe_to_target = target.position - transform.position;

        Quaternion targetRotation = Quaternion.LookRotation(vecMe_to_target);

        transform.rotation = targetRotation;

 
    }
}
