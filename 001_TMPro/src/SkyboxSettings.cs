/*
 * Each frame, turns its object around transform.up by rotationSpeed times frame time, skipping the
 * call when the speed is zero.
 */
using UnityEngine;

public class SkyboxSettings : BaseLevelManager {
	public float rotationSpeed;

    public Material skyBoxMat;

    void Update () {
        if (rotationSpeed != 0) {
            this.transform.Rotate (this.transform.up, rotationSpeed * Time.deltaTime);
        }
    }
        
    [ContextMenu("Remove Component")]
    void Remove () {
    }
}
