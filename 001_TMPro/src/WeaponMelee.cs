/*
 * MonoBehaviour whose constructor, Start and Update do nothing.
 */
using UnityEngine;

public class WeaponMelee : MonoBehaviour
{
    public WeaponMelee()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
