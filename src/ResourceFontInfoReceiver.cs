/*
 * MonoBehaviour whose Start and Update are empty, so it has no effect.
 */
using UnityEngine;

public class ResourceFontInfoReceiver : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
