using UnityEngine;


public class MoveToOnStart : MonoBehaviour
{
		public Transform toPosition;
		
		// Use this for initialization
		void Start ()
		{
	
				// Copies world position once; toPosition must be assigned before Start.
				transform.position = toPosition.position;
		}
}
