/*
 * A MonoBehaviour whose Start and Update bodies are empty, so attaching it to an object runs no
 * code.
 */
using UnityEngine;

public class ActionUtility : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
