/*
 * A plain MonoBehaviour rather than an action; its Start and Update are empty.
 */
using UnityEngine;

public class ActionSetCamera : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
