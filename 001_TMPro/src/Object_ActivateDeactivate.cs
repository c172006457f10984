/*
 * After _delay seconds, activates or deactivates this object and all its descendants. It acts only
 * when exactly one of _activate and _deactivate is set, and with both or neither it does nothing.
 */
using UnityEngine;
using System.Collections;

public class Object_ActivateDeactivate : MonoBehaviour
{

    public float _delay;
    public bool _activate, _deactivate;

    private GameObject _gameObject;

    void Start()
    {
        _gameObject = gameObject;
        if (_gameObject != null)
        {
            StartCoroutine(ActivateDeactivate());
        }
    }

    IEnumerator ActivateDeactivate()
    {
        // Delay
        yield return new WaitForSeconds(_delay);


        if (_gameObject != null && _activate == true && _deactivate == false)
        {
            SetActiveRecursively(_gameObject, true);
        }
        else if (_gameObject != null && _deactivate == true && _activate == false)
        {
            SetActiveRecursively(_gameObject, false);
        }
    }

    /// <summary>
    /// Sets each object before its children, depth first, so the whole hierarchy ends in the same
    /// state.
    /// </summary>
    public static void SetActiveRecursively(GameObject rootObject, bool active)
    {
        rootObject.SetActive(active);

        foreach (Transform childTransform in rootObject.transform)
        {
            SetActiveRecursively(childTransform.gameObject, active);
        }
    }
}
