/*
 * MonoBehaviour whose constructor, Start and Update do nothing.
 */
using UnityEngine;

public class WeaponRanged : MonoBehaviour
{
    public WeaponRanged()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
