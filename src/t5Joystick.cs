using UnityEngine;

public class t5Joystick : MonoBehaviour
{
    public float testCnt;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        // The output value is read only when the query succeeds; each press adds one to testCnt.
        if (TiltFive.Input.TryGetButtonDown(TiltFive.Input.WandButton.A, out var btnVal))
        {
            if (btnVal)
                testCnt++;
        }

    }
}
