/*
 * Previews ability visual effects in an editor scene. LateUpdate orbits a camera around the world
 * origin from held keys. OnEffectsGUI lists every ability effect in the database as a button, and
 * pressing one replaces the single live preview through ActivateEffect and InstantiateEffect.
 * PlayAudio builds and posts a Fabric play event, resolving the ID through the audio database when
 * it can.
 */
using UnityEngine;
using System;

public class AudioEditorManager : MonoBehaviour {
    public enum Type {
        Projectiles,
        Effects,
    }

    public Type type = Type.Effects;

    private Vector2 scroll;

    private VisualEffect currentEffect;

    public Camera camera;

    public Vector3 rotation;

    public float rotSpeed;

    public float distance;

    public float distSpeed;

    public float height;

    public float heightSpeed;

    void LateUpdate() {
        if (Input.GetKey(KeyCode.W)) {
            rotation.x += Time.deltaTime * rotSpeed;
        } else if (Input.GetKey(KeyCode.S)) {
            rotation.x -= Time.deltaTime * rotSpeed;
        }
        // Pitch stays within ±89 degrees so the camera never passes straight over or under the
        // origin, where the view would flip.
        rotation.x = Mathf.Clamp(rotation.x, -89f, 89f);

        if (Input.GetKey(KeyCode.A)) {
            rotation.y -= Time.deltaTime * rotSpeed;
        } else if (Input.GetKey(KeyCode.D)) {
            rotation.y += Time.deltaTime * rotSpeed;
        }

        if (Input.GetKey(KeyCode.Q)) {
            distance -= (Time.deltaTime * distSpeed);
        } else if (Input.GetKey(KeyCode.E)) {
            distance += (Time.deltaTime * distSpeed);
        }
        distance = Mathf.Clamp(distance, 1f, 20f);

        if (Input.GetKey(KeyCode.Z)) {
            height -= (Time.deltaTime * heightSpeed);
        } else if (Input.GetKey(KeyCode.X)) {
            height += (Time.deltaTime * heightSpeed);
        }
        height = Mathf.Clamp(height, -10f, 10f);

        // The camera sits distance units back along its own forward direction from the origin,
        // raised by height; e.g. rotation (0,0,0), distance 5 and height 2 give position (0,2,-5),
        // facing +Z.
        camera.transform.rotation = Quaternion.Euler(rotation);
        camera.transform.position = -camera.transform.forward * distance + new Vector3(0f, height, 0f);
    }

    void OnProjectilesGUI() {

    }


    void OnEffectsGUI() {
        GUILayout.BeginVertical(GUILayout.Width(300f));
        GUILayout.Label("Ability Effects");
        GUILayout.Space(20f);

        scroll = GUILayout.BeginScrollView(scroll);

        for (int index = 0; index < DatabaseLoader.AbilityEffects.Count; index++) {
            GUILayout.BeginHorizontal();

            if (GUILayout.Button(DatabaseLoader.AbilityEffects[index].Name, GUILayout.Width(150f))) {
                ActivateEffect(DatabaseLoader.AbilityEffects[index]);
            }
            GUILayout.Label(DatabaseLoader.AbilityEffects[index].path);

            GUILayout.EndHorizontal();
        }

        GUILayout.EndScrollView();
        GUILayout.EndVertical();
    }

    void ActivateEffect(AbilityEffect abilityEffect) {
        if (abilityEffect) {
            InstantiateEffect(abilityEffect.ID);
        }
    }

    /// <summary>
    /// The previous preview is destroyed first, so this manager keeps at most one effect alive; a
    /// failed creation leaves currentEffect empty and returns false.
    /// </summary>
    bool InstantiateEffect(int effectID) {
        if (currentEffect) {
            Destroy(currentEffect.gameObject);
        }

        currentEffect = VisualEffect.PlayActionEffect(effectID, Vector3.zero, Quaternion.identity, null, null, null);

        if (currentEffect) {
            return true;
        }

        return false;
    }

    void PlayAudio(int audioID, GameObject parent) {
        Fabric.Event audioEvent = new Fabric.Event();
        audioEvent._eventID = audioID;
        audioEvent.parentGameObject = parent;
        audioEvent.EventAction = Fabric.EventAction.PlaySound;

        // The database lookup is skipped for an empty ID or -1; if the lookup fails, the event is
        // still posted with the raw ID and no name.
        if (FoMGUID.IsEmpty(audioEvent._eventID) == false && audioEvent._eventID != -1) {
            AudioEvent databaseAudio = DatabaseLoader.AudioEvents.GetAsset(audioEvent._eventID);
            if (databaseAudio != null) {
                audioEvent._eventName = databaseAudio.Name;
                audioEvent._eventID = databaseAudio.AudioID;
            }
        }

        Fabric.EventManager.Instance.PostEvent(audioEvent, sentToPool: false);
    }
}
