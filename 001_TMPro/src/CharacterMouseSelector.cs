/*
 * Gives a battle character a trigger sphere so that mouse hover can report it to the battle
 * controls as the target.
 */
using UnityEngine;

public class CharacterMouseSelector : MonoBehaviour
{
    BattleCharacter m_character;

    /// <summary>
    /// Must be called before hover can work, since the collider is only added here.
    /// </summary>
    public void Init(BattleCharacter character)
    {
        m_character = character;

        InitCollider();
    }

    void InitCollider()
    {
        SphereCollider collider = gameObject.AddComponent<SphereCollider>();

        if (m_character.gameCharacter.character.IsLarge)
        {          
            // The radius is divided by the length of the world scale vector. At uniform scale 1
            // that length is about 1.73, so a large character gets a local radius of about 0.58
            // and a normal one about 0.29.
            collider.radius = 1f /transform.lossyScale.magnitude;   
        }
        else
        {
            collider.radius = .5f / transform.lossyScale.magnitude;            
        }
   
        // The trigger flag keeps the sphere out of physical collisions. Unity still needs a
        // collider to send OnMouseEnter.
        collider.isTrigger = true;
    }

    void OnMouseEnter()
    {
        GameManager.BattleManager.controls.MouseTargetCharacter(m_character);
    }

}
