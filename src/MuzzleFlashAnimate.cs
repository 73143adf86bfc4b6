using System;
using UnityEngine;
public class MuzzleFlashAnimate : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Uniform scale picked anew each frame between 0.5 and 1.5, giving the flicker.
        this.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.5f, 1.5f);

        Vector3 vRotation = this.transform.localEulerAngles;
        // Only z is randomised, 0 to 90 degrees; x and y are kept.
        vRotation.Set(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, UnityEngine.Random.Range(0.0f, 90.0f));
        this.transform.localEulerAngles = vRotation;
    }
}
