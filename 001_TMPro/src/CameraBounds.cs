using UnityEngine;

public class CameraBounds : MonoBehaviour {
    

    #region Variables

    public enum Type {
        Box,
        Sphere
    }
    public Type	type;
    public Vector3	size = Vector3.one;
    public float	radius = 3;

    #endregion


    #region Public Methods

    public Vector3 GetClosestPosition(Vector3 position) {
        Vector3	point = transform.InverseTransformPoint(position);
        if (type == Type.Box) {
            float horizontalMargin = 0.5f * size.x;
            point.x = Mathf.Clamp(point.x, -horizontalMargin, horizontalMargin);
            horizontalMargin = 0.5f * size.y;
            point.y = Mathf.Clamp(point.y, -horizontalMargin, horizontalMargin);
            horizontalMargin = 0.5f * size.z;
            point.z = Mathf.Clamp(point.z, -horizontalMargin, horizontalMargin);
        }
        else if (type == Type.Sphere) {
            if (point.magnitude > radius) {
                point = point.normalized * radius;
            }
        }
        return transform.TransformPoint(point);
    }

    #endregion

    #region Debug Draw

    private void OnDrawGizmosSelected() {
        // set the matrix to the components matrix
        Gizmos.matrix = transform.localToWorldMatrix;

        // set the color for these gizmos
        Gizmos.color = Color.red;

        // draw the gizmos
        if (type == Type.Box) {
            Gizmos.DrawWireCube(Vector3.zero, size);
        }
        else if (type == Type.Sphere) {
            Gizmos.DrawWireSphere(Vector3.zero, radius);
        }
    }

    [ContextMenu("Remove Component")]
    void Remove()
    {
#if UNITY_EDITOR
        if (GetComponents<Component>().Length == 2)
            DestroyImmediate(this);
        else
            DestroyImmediate(GetComponent<CameraBounds>());
#endif
    }

    #endregion
}
