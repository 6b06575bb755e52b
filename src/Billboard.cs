/*
 * Each LateUpdate turns the object to match the main camera's facing. For a set player with a Tilt
 * Five glasses pose root, it faces along the glasses' forward instead.
 */
using TiltFive;
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public PlayerIndex PlayerIndex;
    void LateUpdate()
    {
        if (PlayerIndex == PlayerIndex.None)
        {
            transform.forward = Camera.main.transform.forward;
            return;
        }

        var glasses = Glasses.GetPoseRoot(PlayerIndex);
        if(glasses == null)
        {
            transform.forward = Camera.main.transform.forward;
            return;
        }

        // Up is halfway between the glasses' up and world up, so the object follows head roll by
        // about half.
        transform.rotation = Quaternion.LookRotation(glasses.transform.forward, Vector3.Lerp(glasses.transform.up, Vector3.up, 0.5f));
    }
}
