/*
 * Maps each Socket value to an attachment Transform on a character. An unassigned socket falls
 * back to Root, which in turn falls back to this object's own transform, so lookups return a
 * usable Transform instead of null. Hips can also be found by name in the child hierarchy and
 * cached. SetSocket lets sockets be replaced at runtime.
 */
using System.Globalization;
using UnityEngine;

public class CharacterSocketInfo : MonoBehaviour
{
    public enum Socket
    {
        Root = 0,
        Hit = 1,
        CriticalHit = 2,
        weapon = 3,
        lHand = 4,
        rHand = 5,
        LeftFoot = 6,
        RightFoot = 7,
        Special1 = 8,
        Special2 = 9,
        Status = 10,
        Head = 11,
        Hips = 12
    }

    [SerializeField]
    private Transform root;

    public Transform weaponSocket;

    public Transform hitSocket;

    public Transform criticalHitSocket;

    public Transform lHand;

    public Transform rHand;

    public Transform leftFoot;

    public Transform rightFoot;

    public Transform head;

    public Transform hips;

    public Transform special1;

    public Transform special2;

    public Transform status;

    public Transform Root
    {
        get
        {
            // Unity's bool check treats a destroyed Transform as missing, so a root that was
            // destroyed also falls back to this transform.
            if (!root)
            {
                root = base.transform;
            }
            return root;
        }
    }

    private void Awake()
    {
        if (!root)
        {
            root = base.transform;
        }
    }

    /// <summary>
    /// Without a hit socket this returns the Root position.
    /// </summary>
    public Vector3 GetHitPosition()
    {
        return GetSocket(Socket.Hit).position;
    }

    /// <summary>
    /// The default branch sends any value outside the enum to Root, for example an int cast to
    /// Socket.
    /// </summary>
    public Transform GetSocket(Socket socket)
    {
        switch (socket)
        {
            case Socket.Root:
                return Root;
            case Socket.Hit:
                return GetSocket(hitSocket);
            case Socket.CriticalHit:
                return GetSocket(criticalHitSocket);
            case Socket.weapon:
                return GetSocket(weaponSocket);
            case Socket.rHand:
                return GetSocket(rHand);
            case Socket.lHand:
                return GetSocket(lHand);
            case Socket.LeftFoot:
                return GetSocket(leftFoot);
            case Socket.RightFoot:
                return GetSocket(rightFoot);
            case Socket.Special1:
                return GetSocket(special1);
            case Socket.Special2:
                return GetSocket(special2);
            case Socket.Status:
                return GetSocket(status);
            case Socket.Head:
                return GetSocket(head);
            case Socket.Hips:
                return GetHips();
            default:
                return Root;
        }
    }

    /// <summary>
    /// The single fallback point: every named socket except Root goes through here.
    /// </summary>
    private Transform GetSocket(Transform socket)
    {
        if ((bool)socket)
        {
            return socket;
        }
        return Root;
    }

    /// <summary>
    /// The name search runs only while hips is unset and caches the first match. If nothing
    /// matches, hips stays null, the search runs again on the next call and the result falls back
    /// to Root.
    /// </summary>
    private Transform GetHips()
    {
        if (!hips)
        {
            hips = FindTransform("hips");
        }
        return GetSocket(hips);
    }

    /// <summary>
    /// GetComponentsInChildren includes this object itself and skips inactive children. The first
    /// transform in hierarchy order whose name starts with the prefix, ignoring case, wins. For
    /// example, "HipsBone" matches "hips".
    /// </summary>
    private Transform FindTransform(string name)
    {
        Transform[] componentsInChildren = GetComponentsInChildren<Transform>();
        foreach (Transform transform in componentsInChildren)
        {
            if (transform.name.StartsWith(name, ignoreCase: true, CultureInfo.CurrentCulture))
            {
                return transform;
            }
        }
        return null;
    }

    /// <summary>
    /// Passing null makes GetSocket fall back to Root for that socket. A null Root is reset to this
    /// object's transform the next time Root is read. Values outside the enum are ignored.
    /// </summary>
    public void SetSocket(Socket socket, Transform transform)
    {
        switch (socket)
        {
            case Socket.Root:
                root = transform;
                break;
            case Socket.Hit:
                hitSocket = transform;
                break;
            case Socket.CriticalHit:
                criticalHitSocket = transform;
                break;
            case Socket.weapon:
                weaponSocket = transform;
                break;
            case Socket.lHand:
                lHand = transform;
                break;
            case Socket.rHand:
                rHand = transform;
                break;
            case Socket.LeftFoot:
                leftFoot = transform;
                break;
            case Socket.RightFoot:
                rightFoot = transform;
                break;
            case Socket.Special1:
                special1 = transform;
                break;
            case Socket.Special2:
                special2 = transform;
                break;
            case Socket.Status:
                status = transform;
                break;
            case Socket.Head:
                head = transform;
                break;
            case Socket.Hips:
                hips = transform;
                break;
        }
    }
}
