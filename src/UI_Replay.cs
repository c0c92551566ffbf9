/*
 * Blinks ReplayObject, flipping it on or off each time more than 0.3s of scaled time has passed;
 * leftover time is dropped at each flip.
 */
using UnityEngine;

public class UI_Replay : MonoBehaviour
{
    public GameObject ReplayObject;

    float stateTime = 0.0f;
    bool visible = false;

    public void Update()
    {
        stateTime += Time.deltaTime;

        if (stateTime > 0.3f)
        {
            visible = !visible;
            ReplayObject.SetActive(visible);

            stateTime = 0.0f;
        }
    }
}
