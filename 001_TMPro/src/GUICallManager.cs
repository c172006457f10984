/*
 * Queues GUI update requests and plays them back from Update, one per frame, so each template
 * change lands in its own frame. Battle turns advance only when the queue has emptied. The three
 * call kinds wrap a template with a hashtable, a key and value, or a key and index update, and
 * each forwards to the matching OnUpdateGUI overload. Party GUI refresh and init are flags, so any
 * number of requests made within a frame result in at most one call each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class manages GUI call request from PartyMember instances
/// </summary>
public class GUICallManager : MonoBehaviour
{
   private List<GUICall> m_guiCallList;
   private bool m_doUpdatePartyGUI;
   private bool m_doInitPartyGUI;

   void Awake()
   {
      m_guiCallList = new List<GUICall>();
   }

   /// <summary>
   /// When both flags are set in the same frame, the party refresh runs before the init, and then
   /// at most one queued call is played.
   /// </summary>
   void Update()
   {
      if (m_doUpdatePartyGUI)
      {
         m_doUpdatePartyGUI = false;
         GameManager.BattleManager.controls.DoUpdatePartyGUI();
      }

      if (m_doInitPartyGUI)
      {
         m_doInitPartyGUI = false;
         GameManager.BattleManager.controls.DoInitPartyGUI();
      }

      if (m_guiCallList.Count > 0)
      {
         DoGUICall();
      }
   }

   public void DoUpdatePartyGUI()
   {
      m_doUpdatePartyGUI = true;
   }

   public void DoInitPartyGUI()
   {
      m_doInitPartyGUI = true;
   }

   /// <summary>
   /// Calls run first in, first out. The turn manager is updated only when the call just played was
   /// the last one, so turns wait for every queued GUI update.
   /// </summary>
   private void DoGUICall()
   {
      GUICall call = m_guiCallList[0];
      m_guiCallList.RemoveAt(0);
      call.Activate();

      if (CanBattleContinue())
      {
         GameManager.BattleManager.turnManager.UpdateTurn();
      }
   }

   public void AddGUICall(GUITemplate template, Hashtable data)
   {
      m_guiCallList.Add(new GUIHashtableCall(template, data));
   }

   public void AddGUICall(GUITemplate template, int key, object value)
   {
      m_guiCallList.Add(new GUIKeyValueCall(template, key, value));
   }

   public void AddGUICall(GUITemplate template, int key, GUITemplateList.IndexUpdate indexData)
   {
      m_guiCallList.Add(new GUIIndexCall(template, key, indexData));
   }

   /// <summary>
   /// An empty queue means every requested GUI update has been applied.
   /// </summary>
   public bool CanBattleContinue()
   {
      return m_guiCallList.Count == 0;
   }

   abstract class GUICall
   {
      protected GUITemplate m_template;
      public abstract void Activate();

      public GUICall(GUITemplate template)
      {
         m_template = template;
      }
   }

   abstract class GUIKeyCall : GUICall
   {
      protected int m_key;

      public GUIKeyCall(GUITemplate template, int key) : base(template)
      {
         m_key = key;
      }
   }

   class GUIKeyValueCall : GUIKeyCall
   {
      private object m_value;

      public GUIKeyValueCall(GUITemplate template, int key, object value) : base(template, key)
      {
         m_value = value;
      }

      public override void Activate()
      {
         m_template.OnUpdateGUI(m_key, m_value);
      }
   }

   class GUIIndexCall : GUIKeyCall
   {
      private GUITemplateList.IndexUpdate m_indexData;

      public GUIIndexCall(GUITemplate template, int key, GUITemplateList.IndexUpdate indexData) : base(template, key)
      {
         m_indexData = indexData;
      }

      public override void Activate()
      {
         m_template.OnUpdateGUI(m_key, m_indexData);
      }
   }

   class GUIHashtableCall : GUICall
   {
      private Hashtable m_data;

      public GUIHashtableCall(GUITemplate template, Hashtable data) : base(template)
      {
         m_data = data;
      }

      /// <summary>
      /// This is the only call kind that skips a null template; the key-based calls use the
      /// template directly.
      /// </summary>
      public override void Activate()
      {
         if (m_template != null)
         {
            m_template.OnUpdateGUI(m_data);
         }
      }
   }
}
