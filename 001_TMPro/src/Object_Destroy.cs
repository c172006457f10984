/*
 * Destroys its own GameObject _delay seconds after Start, four seconds by default.
 */
using UnityEngine;

public class Object_Destroy : MonoBehaviour {
    private GameObject _gameObject;

    public float _delay = 4;

    void Start()
    {
        _gameObject = gameObject;

        if(_gameObject != null)
        {
            Destroy(gameObject, _delay);
        }
    }
}
