using UnityEngine;

public class SurfWaveUvAnim : MonoBehaviour
{
		public Material WaveMat;
		public float vSpeed;
		public float uSpeed;

		void Start ()
		{
				// Nonzero speeds within 0.01 of zero are raised to plus or minus 0.15, keeping
				// their sign. Exactly zero stays still.
				if (vSpeed < 0.01 && vSpeed > 0) {
						vSpeed = 0.15f; //Set the minimum
				} else if (vSpeed > -0.01 && vSpeed < 0) {
						vSpeed = -0.15f; // Set the minimum.
				}

				if (uSpeed < 0.01 && uSpeed > 0) {
						uSpeed = 0.15f; //Set the minimum
				} else if (uSpeed > -0.01 && uSpeed < 0) {
						uSpeed = -0.15f; // Set the minimum.
				}
		}

		void LateUpdate ()
		{
				WaveMat.mainTextureOffset += new Vector2 (uSpeed, vSpeed) * Time.deltaTime; //Move the texuture with our chosen speed.
		}
}
