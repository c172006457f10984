/*
 * Lets the player choose one of the _particleEffect prefabs with number keys and spawn it where a
 * left click hits a collider. Update sets _activeParticleEffect, DisplayMessage copies its name
 * into _messageActive, and OnGUI lists every prefab and shows that name.
 */
using UnityEngine;

public class Caster : MonoBehaviour
{
    public GameObject[] _particleEffect;
    private GameObject _activeParticleEffect, _activeParticleEffectGUI;

    // Message displayed on screen
    private bool _displayMessage = false;
    private string _messageMain = "TAWSM SpellFX  -  Press a number key to pick a spell";
    private string _messageActive = "activeParticleEffect";

    void Start()
    {
        // Needs at least one prefab, and the first one stays active until a key is pressed.
        _activeParticleEffect = _particleEffect[0];
        DisplayMessage();
    }

    // Update is called once per frame
    void Update()
    {
        // Get number Input
        for (int i = 1; i < Mathf.Min(_particleEffect.Length, 9)+1; i++)
        {
            // Keys 1 to 9 select indexes 0 to 8; with four prefabs only keys 1 to 4 are checked,
            // and prefabs past the ninth get no key.
            if (Input.GetKeyDown(i.ToString()))
            {
                _activeParticleEffect = _particleEffect[i-1];
                DisplayMessage();
            }
        }

        // Button for generated spells
        if (Input.GetMouseButtonDown(0))
        {
            Ray testRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(testRay, out hit, 200))
            {
                // A hit within 200 units spawns the prefab there with a random yaw of 0 to 359
                // whole degrees.
                Instantiate(_activeParticleEffect, hit.point, Quaternion.Euler(0, Random.Range(0, 360), 0));
            }
        }
    }

    void DisplayMessage()
    {
        _displayMessage = false;
        _messageActive = _activeParticleEffect.name;

        _displayMessage = true;
    }

    // Displays Message
    void OnGUI()
    {
        GUIStyle myStyle = GUI.skin.label;
        int size = 14;
        GUI.skin.button.fontSize = size;
        GUI.skin.box.fontSize = size;
        myStyle.fontSize = size;

        for (int i = 0; i < _particleEffect.Length; i++)
        {
            GUI.Label(new Rect(20, 10 + i * 20, 500, 200), (i + 1) + " " + _particleEffect[i].name);
        }

        if (_displayMessage)
        {
            GUI.Label(new Rect(Screen.width * 0.5f - 150, 10, 800, 200), _messageMain);
            GUI.Label(new Rect(20, 30 + _particleEffect.Length * 25, 500, 200), "active SpellFX:");
            GUI.Label(new Rect(35, 50 + _particleEffect.Length * 25, 500, 200), _messageActive);
        }
    }
}
