/*
 * Editor helper that tracks preview cameras, each keyed by camera type and animation clip and
 * parented under a focus transform, and a list of arena slots. Cameras are looked up, shown at
 * their clip's first frame, made the only enabled Camera, or destroyed by type. The focus
 * transform moves to one slot's position or to the average position of every slot on a side.
 */
using UnityEngine;
using System.Collections.Generic;

using Object = UnityEngine.Object;

public class BattleEditor : MonoBehaviour 
{
    public enum CenterType
    {
        Center,
        Slot
    }

    /// <summary>
    /// Serialized but hidden pairing of a camera type with an on/off flag.
    /// </summary>
    [System.Serializable]
    public class ToggleType
    {
        public BattleCameraManager.Type type;
        public bool value;
    }

    public Transform focusTarget;
    public Camera cameraPrefab;

    public List<BattleEditorCamera> cameras = new List<BattleEditorCamera>();
    public List<ArenaSlot> slots = new List<ArenaSlot>();

    [SerializeField]
    [HideInInspector]
    public ToggleType[] toggles;

    private void HideAll()
    {
        for(int i = 0; i < cameras.Count; i++)
        {
            // Hides each tracked camera's object from both the hierarchy and the inspector.
            cameras[i].gameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
        }
    }

    public void DisplayCamera(AnimationClip clip, BattleCameraManager.Type type)
    {
        // GetCamera returns null when no camera matches. A camera for this clip and type has to be
        // registered first, otherwise the next line throws.
        BattleEditorCamera camera = GetCamera(clip, type);
        camera.gameObject.hideFlags = HideFlags.None;
        camera.gameObject.SetActive(true);
        camera.SetAtStart();
    }

    /// <summary>
    /// Linear search; the first camera whose type and animation clip both match wins.
    /// </summary>
    public BattleEditorCamera GetCamera(AnimationClip clip, BattleCameraManager.Type type)
    {
        for(int i = 0; i < cameras.Count; i++)
        {
            if(cameras[i].cameraType == type && cameras[i].animation.clip == clip)
            {
                return cameras[i];
            }
        }

        return null;
    }

    public bool Exists(DatabaseBattleCamera battleCamera, BattleCameraManager.Type type)
    {
        for(int i = 0; i < cameras.Count; i++)
        {
            if(cameras[i].cameraType == type && cameras[i].animation.clip == battleCamera.clip)
            {
                return true;
            }
        }

        return false;
    }

    public void SetCamerasOff(BattleCameraManager.Type cameraType)
    {
        for(int i = 0; i < cameras.Count; i++)
        {
            if(cameras[i].cameraType == cameraType)
            {
                // The object is destroyed at once, even in edit mode. The i-- makes the element
                // shifted into slot i get checked too: for types [A, A, B], clearing A removes
                // both A entries and keeps B.
                GameObject.DestroyImmediate(cameras[i].gameObject);
                cameras.RemoveAt(i);
                i--;
            }
        }
    }

    public void SetFocusTarget(Vector3 position)
    {
        focusTarget.position = position;
    }

    /// <summary>
    /// In Slot mode, the focus moves only if a matching slot exists; otherwise it stays put. Any
    /// other mode centres on the whole side.
    /// </summary>
    public void SetFocusTarget(SlotManager.SlotType focusSide, CenterType centerType, SlotManager.Slots focusSlot)
    {
        if(centerType == CenterType.Slot)
        {
            ArenaSlot slot = GetArenaSlot(focusSide, focusSlot);

            if(slot)
            {
                SetFocusTarget(slot.transform.position);
            }
        }
        else
        {
            SetFocusTarget(focusSide);
        }
    }

    /// <summary>
    /// Averages the side's slot positions: slots at (0,0,0) and (4,0,2) give (2,0,1). At least one
    /// slot on the side is needed, because with none the 0/0 division gives NaN coordinates.
    /// </summary>
    void SetFocusTarget(SlotManager.SlotType focusSide)
    {
        List<ArenaSlot> matching = GetSlots(focusSide);
        Vector3 center = Vector3.zero;

        for(int i = 0; i < matching.Count; i++)
        {
            center += matching[i].transform.position;
        }

        center /= matching.Count;

        SetFocusTarget(center);
    }

    List<ArenaSlot> GetSlots(SlotManager.SlotType focusSide)
    {
        List<ArenaSlot> matching = new List<ArenaSlot>();

        for(int i = 0; i < slots.Count; i++)
        {
            // The cast compares SlotType with BattleSide through their underlying values, so both
            // enums have to keep matching numbers.
            if(slots[i].side == (BattleSide)focusSide)
            {
                matching.Add(slots[i]);
            }
        }

        return matching;
    }

    ArenaSlot GetArenaSlot(SlotManager.SlotType focusSide, SlotManager.Slots focusSlot)
    {
        for(int i = 0; i < slots.Count; i++)
        {
            if(slots[i].side == (BattleSide)focusSide && slots[i].slot == focusSlot)
            {
                return slots[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Does nothing unless the selected object has a BattleEditorCamera. If it does, every tracked
    /// Camera is disabled and then only the selected one is enabled.
    /// </summary>
    public void SetAsActive(GameObject select)
    {
        BattleEditorCamera editorCamera;

        editorCamera = select.GetComponent<BattleEditorCamera>();

        if(editorCamera)
        {
            for(int i = 0; i < cameras.Count; i++)
            {
                cameras[i].camera.enabled = false;
            }

            editorCamera.camera.enabled = true;
        }
    }
    
    public void Add(BattleEditorCamera editorCamera)
    {
        // The camera is parented to the focus target, but the next line sets its world position,
        // not its local one. So it sits at the scene origin, not at the focus target.
        editorCamera.transform.parent = focusTarget;
        editorCamera.transform.position = Vector3.zero;
        cameras.Add(editorCamera);
    }
}
