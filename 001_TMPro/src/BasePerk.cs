/*
 * Asset holding a status ID plus apRequired and fpRequired, each defaulting to 1.
 */
using UnityEngine;

public class BasePerk : BaseAsset
{
	public int statusID;

	public int apRequired = 1;

	public int fpRequired = 1;
}
