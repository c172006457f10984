/*
 * Plays iTween position, rotation and scale tweens on this object and records, for each channel,
 * the local value the tween ends at. ActivateTransform starts all three and saves at once, so the
 * saved values describe the final pose even while tweens run. GetHash reports the recorded values
 * under the keys Position, Rotation and Scale, and LoadState applies saved values straight to the
 * local transform.
 */
using System.Collections;
using UnityEngine;

public class ActionTransformObject : ActionBaseObject
{	
	/// <summary>
	/// Null means the channel was never set; GetHash omits it, so LoadState leaves that channel
	/// alone.
	/// </summary>
	private Vector3? endPosition = null;
	private Vector3? endRotation = null;
	private Vector3? endScale = null;
	
	public void ActivateTransform(ActionTransform.MoveVector3 position, ActionTransform.MoveVector3 rotation, ActionTransform.MoveVector3 scale, float time)
	{
		ActivatePosition( position, time );
		ActivateRotation( rotation, time );
		ActivateScale( scale, time );
		SaveState ();
	}

	public void SetPosition(Vector3 position)
	{
		// Expects a world point and a parent; it is stored and applied in the parent's local
		// space.
		position = transform.parent.InverseTransformPoint( position );
		endPosition = position;
		transform.localPosition = position;
		SaveState ();
	}
	
	public void ActivatePosition(ActionTransform.MoveVector3 position, float time)
	{
		if (position.moveType == ActionTransform.MoveVector3.MoveType.From) 
		{
			// The From tween moves the object back to where it currently stands, so the local
			// position read before starting the tween (MoveFrom jumps to 'from' at once) is the
			// end position.
			endPosition = transform.localPosition;
			iTween.MoveFrom(gameObject, 
				iTween.Hash(
					iTween.TweenArgument.Time, time,
					iTween.TweenArgument.EaseType, position.easeType,
					iTween.TweenArgument.Position, position.from,
					iTween.TweenArgument.IsLocal, position.space == Space.Self
				)
			);
		} 
		else if(position.moveType == ActionTransform.MoveVector3.MoveType.To) 
		{
			iTween.MoveTo(gameObject,
				iTween.Hash(
					iTween.TweenArgument.Time, time,
					iTween.TweenArgument.EaseType, position.easeType,
					iTween.TweenArgument.Position, position.to,
					iTween.TweenArgument.IsLocal, position.space == Space.Self
				)
			);
			// In world space, 'to' is converted to parent-local coordinates before saving,
			// since the saved value is reapplied as localPosition.
			endPosition = position.space != Space.Self && transform.parent != null ? transform.parent.InverseTransformPoint(position.to) : position.to ;
		} 
		else if(position.moveType == ActionTransform.MoveVector3.MoveType.FromTo) 
		{
			// Snapping to 'from' in the requested space first makes the MoveTo start there.
			if (position.space == Space.Self) 
			{
				transform.localPosition = position.from;
			} 
			else 
			{
				transform.position = position.from;
			}

			iTween.MoveTo(gameObject,
				iTween.Hash(
					iTween.TweenArgument.Time, time,
					iTween.TweenArgument.EaseType, position.easeType,
					iTween.TweenArgument.Position, position.to,
					iTween.TweenArgument.IsLocal, position.space == Space.Self)
				);
			// E.g. a parent at world (0,5,0) without rotation or scale turns 'to' (0,8,0) into a
			// saved (0,3,0).
			endPosition = position.space != Space.Self && transform.parent != null ? transform.parent.InverseTransformPoint( position.to ) : position.to;
		}
	}
	
	public void ActivateRotation(ActionTransform.MoveVector3 rotation, float time)
	{
		if (rotation.moveType == ActionTransform.MoveVector3.MoveType.From)
		{
			// As with position, From ends at the current rotation, so that rotation is saved,
			// read before RotateFrom jumps to 'from'.
			endRotation = transform.localEulerAngles;
			iTween.RotateFrom(gameObject,
				iTween.Hash(
					iTween.TweenArgument.Time, time,
					iTween.TweenArgument.EaseType, rotation.easeType,
					iTween.TweenArgument.Rotation, rotation.from,
					iTween.TweenArgument.IsLocal, rotation.space == Space.Self
				)
			);
		}
		else if(rotation.moveType == ActionTransform.MoveVector3.MoveType.To)
		{
			iTween.RotateTo(gameObject,
				iTween.Hash(
					iTween.TweenArgument.Time, time,
					iTween.TweenArgument.EaseType, rotation.easeType,
					iTween.TweenArgument.Rotation, rotation.to,
					iTween.TweenArgument.IsLocal, rotation.space == Space.Self
				)
			);
			// In world space, the target rotation is converted to parent-local Euler angles, which
			// are saved as local Euler angles.
			endRotation = rotation.space != Space.Self && transform.parent != null ? (Quaternion.Inverse(transform.parent.rotation) * Quaternion.Euler(rotation.to)).eulerAngles : rotation.to;
		}
		else if(rotation.moveType == ActionTransform.MoveVector3.MoveType.FromTo)
		{
			if (rotation.space == Space.Self) 
			{
				transform.localEulerAngles = rotation.from;
			} 
			else 
			{
				transform.eulerAngles = rotation.from;
			}

			iTween.RotateTo(gameObject,
				iTween.Hash(
					iTween.TweenArgument.Time, time,
					iTween.TweenArgument.EaseType, rotation.easeType,
					iTween.TweenArgument.Rotation, rotation.to,
					iTween.TweenArgument.IsLocal, rotation.space == Space.Self
				)
			);
			// E.g. a parent turned 90 degrees about y and a world target of (0,90,0) save a local
			// (0,0,0).
			endRotation = rotation.space != Space.Self && transform.parent != null ? (Quaternion.Inverse(transform.parent.rotation) * Quaternion.Euler(rotation.to)).eulerAngles : rotation.to;
		}
	}
	
	public void ActivateScale(ActionTransform.MoveVector3 scale, float time)
	{
		if (scale.moveType == ActionTransform.MoveVector3.MoveType.From)
		{
			// This scales from 'from' back to the current scale, so the scale before the tween
			// is the saved end value. It is read first: ScaleFrom sets the scale to 'from' at once.
			endScale = transform.localScale;
			iTween.ScaleFrom(gameObject,
				iTween.Hash(
					iTween.TweenArgument.Time, time,
					iTween.TweenArgument.EaseType, scale.easeType,
					iTween.TweenArgument.Scale, scale.from,
					iTween.TweenArgument.IsLocal, scale.space == Space.Self
				)
			);
		}
		else if(scale.moveType == ActionTransform.MoveVector3.MoveType.To)
		{
			iTween.ScaleTo(gameObject,
				iTween.Hash(
					iTween.TweenArgument.Time, time,
					iTween.TweenArgument.EaseType, scale.easeType,
					iTween.TweenArgument.Scale, scale.to,
					iTween.TweenArgument.IsLocal, scale.space == Space.Self
				)
			);
			// Saved as given in either space, without conversion.
			endScale = scale.to;
		}
		else if (scale.moveType == ActionTransform.MoveVector3.MoveType.FromTo)
		{
			// Only the local space presets the start scale; otherwise the tween starts from the
			// current scale.
			if ( scale.space == Space.Self ) 
			{
				transform.localScale = scale.from;
			}

			iTween.ScaleTo(gameObject,
				iTween.Hash(
					iTween.TweenArgument.Time, time,
					iTween.TweenArgument.EaseType, scale.easeType,
					iTween.TweenArgument.Scale, scale.to,
					iTween.TweenArgument.IsLocal, scale.space == Space.Self
				)
			);
			endScale = scale.to;
		}
	}

	public override void LoadState ()
	{
		// Each key is applied on its own and also stored as the end value, so the next save keeps
		// it.
		Hashtable state = GetSavedHash ();
		if (state != null) 
		{
			if (state.ContainsKey ("Position")) 
			{
				Vector3 pos = (Vector3)state["Position"];
				transform.localPosition = pos;
				endPosition = pos;
			}
			if (state.ContainsKey ("Rotation")) 
			{
				Vector3 rot = (Vector3)state["Rotation"];
				transform.localEulerAngles = rot;
				endRotation = rot;
			}
			if (state.ContainsKey ("Scale")) 
			{
				Vector3 scale = (Vector3)state["Scale"];
				transform.localScale = scale;
				endScale = scale;
			}
		}
	}

	protected override Hashtable GetHash ()
	{
		Hashtable hash = new Hashtable ();
		if (endPosition != null)
		{
			// Boxing a non-null Vector3? stores a plain Vector3, which is what LoadState unboxes.
			hash.Add ("Position", endPosition);
		}
		if (endRotation != null) 
		{
			hash.Add ("Rotation", endRotation);
		}
		if (endScale != null) 
		{
			hash.Add ("Scale", endScale);
		} 
		return hash;
	}
}
