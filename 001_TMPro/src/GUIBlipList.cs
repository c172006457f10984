/*
 * Keeps a row of child copies of the blip template, adding or destroying copies so that their
 * count matches the number requested.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Blip list indicator when there are 2 or more HUDs
/// </summary>
public class GUIBlipList : MonoBehaviour
{
   [SerializeField] private Transform m_blip;

   private List<Transform> m_blips;

   /// <summary>
   /// Negative quantities count as zero. Starting from 5 blips, a quantity of 2 removes three of
   /// them, oldest first, and a quantity of 7 adds two.
   /// </summary>
   public void SetBlips(int quantity)
   {
      if (quantity < 0)
      {
         quantity = 0;
      }

      if (m_blips == null)
      {
         m_blips = new List<Transform>();
      }

      if (quantity < m_blips.Count)
      {
         for (int i = m_blips.Count; i > quantity; i--)
         {
            RemoveBlip();
         }
      }
      else if (quantity > m_blips.Count)
      {
         for (int i = m_blips.Count; i < quantity; i++)
         {
            AddBlip();
         }
      }
   }

   private void RemoveBlip()
   {
      if (m_blips.Count > 0)
      {
         UnityEngine.Object.Destroy(m_blips[0].gameObject);
         m_blips.RemoveAt(0);
      }
   }

   private void AddBlip()
   {
      Transform newBlip = Instantiate(m_blip);
      // Local scale is reset after parenting so that each copy sits at unit scale under this
      // transform.
      newBlip.SetParent(transform);
      newBlip.localScale = Vector3.one;
      m_blips.Add(newBlip);
   }
}
