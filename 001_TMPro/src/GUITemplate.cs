using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Binds the objects under it to GUIStrings keys and puts view values (see FoMViews) on them.
///
/// A child is bound under the hash of its own name, so an object named "HPBar" receives
/// GUIStrings.HPBar; the hashed string decides, not the field name (GUIStrings.Ok binds "OK",
/// GUIStrings.CraftTenButton binds "CraftAll"). The children are searched breadth first, active or
/// not, and the nearest object with a name wins. The search does not go below a nested GUITemplate
/// or GUITemplateList: those bind their own children, and a Hashtable or a list sent to their key
/// reaches them. AddBinding binds one more object, replacing a binding of the same name.
///
/// What a value does depends on its type; components are looked for on the bound object itself:
/// - string or LocalizationInfo: the text of its TMP_Text or Text, or of the first text below it
///   (a button keeps its label on a child); through its TextLocalizer when it has one;
/// - Sprite: the sprite of its Image;
/// - float: the value of its GUIFillBar, else the alpha of its CanvasGroup, else the fill amount of
///   its Image; an int sets the number of blips of a GUIBlipList and is taken as a float otherwise;
/// - bool: shows or hides it;
/// - Hashtable: its GUITemplate; List&lt;Hashtable&gt; or GUITemplateList.IndexUpdate: its
///   GUITemplateList;
/// - InputManager.ButtonType: the button shown by its SetButtonIcon;
/// - GameObject: the prefab its GUITemplateSpawner spawns;
/// - ViewData: its actions, in order (see ApplyViewData);
/// - null: empties its GUITemplateList, else clears the sprite of its Image, else its text.
/// A key with no bound object is ignored, so one view can serve templates that show only part of
/// it.
/// </summary>
public class GUITemplate : MonoBehaviour
{
    private Dictionary<int, Transform> m_bindings;

    /// <summary>
    /// Binds target under the hash of its name, replacing an earlier binding of that name; used for
    /// objects that come under the template after it has bound its children, like the instances a
    /// GUITemplateSpawner makes.
    /// </summary>
    public void AddBinding(Transform target)
    {
        InitBindings();
        m_bindings[target.name.GetHashCode()] = target;
    }

    /// <summary>
    /// The object bound to key, or null when none is.
    /// </summary>
    public Transform GetTarget(int key)
    {
        InitBindings();
        Transform target;
        if (m_bindings.TryGetValue(key, out target))
        {
            return target;
        }
        return null;
    }

    /// <summary>
    /// The main component of the object bound to key: its GUITemplate, GUITemplateList, TMP_Text,
    /// Text or Image, in that order, else its Transform. Null when nothing is bound to key.
    /// </summary>
    public Component GetBindingTarget(int key)
    {
        Transform target = GetTarget(key);
        if (target == null)
        {
            return null;
        }

        Component component = GetMainComponent(target);
        if (component == null)
        {
            component = target;
        }
        return component;
    }

    /// <summary>
    /// Every GUIMenuController under this template, nested ones included, sends its selection and
    /// button messages (OnButtonClicked, OnCancelClicked, ...) to receiver from now on.
    /// </summary>
    public void SetEventReceiver(GameObject receiver)
    {
        GUIMenuController[] menus = GetComponentsInChildren<GUIMenuController>(true);
        for (int i = 0; i < menus.Length; i++)
        {
            menus[i].eventReceiver = receiver.transform;
        }
    }

    /// <summary>
    /// Puts each value of data on the object bound to its key. A null table changes nothing.
    /// </summary>
    public void OnUpdateGUI(Hashtable data)
    {
        if (data == null)
        {
            return;
        }

        foreach (DictionaryEntry entry in data)
        {
            if (entry.Key is int)
            {
                OnUpdateGUI((int)entry.Key, entry.Value);
            }
        }
    }

    /// <summary>
    /// Puts value on the object bound to key; see the class summary for what each type of value does.
    /// </summary>
    public void OnUpdateGUI(int key, object value)
    {
        Transform target = GetTarget(key);
        if (target != null)
        {
            ApplyValue(target, value);
        }
    }

    private void InitBindings()
    {
        if (m_bindings != null)
        {
            return;
        }

        m_bindings = new Dictionary<int, Transform>();

        Queue<Transform> parents = new Queue<Transform>();
        parents.Enqueue(transform);
        while (parents.Count > 0)
        {
            Transform parent = parents.Dequeue();
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                int key = child.name.GetHashCode();
                if (!m_bindings.ContainsKey(key))
                {
                    m_bindings.Add(key, child);
                }

                if (child.GetComponent<GUITemplate>() == null && child.GetComponent<GUITemplateList>() == null)
                {
                    parents.Enqueue(child);
                }
            }
        }
    }

    private void ApplyValue(Transform target, object value)
    {
        if (value == null)
        {
            ClearValue(target);
        }
        else if (value is ViewData)
        {
            ApplyViewData(target, (ViewData)value);
        }
        else if (value is string)
        {
            SetText(target, (string)value);
        }
        else if (value is LocalizationInfo)
        {
            SetText(target, (LocalizationInfo)value);
        }
        else if (value is Sprite)
        {
            SetSprite(target, (Sprite)value);
        }
        else if (value is bool)
        {
            target.gameObject.SetActive((bool)value);
        }
        else if (value is float)
        {
            SetValue(target, (float)value);
        }
        else if (value is int)
        {
            GUIBlipList blipList = target.GetComponent<GUIBlipList>();
            if (blipList != null)
            {
                blipList.SetBlips((int)value);
            }
            else
            {
                SetValue(target, (int)value);
            }
        }
        else if (value is Hashtable)
        {
            GUITemplate template = target.GetComponent<GUITemplate>();
            if (template != null)
            {
                template.OnUpdateGUI((Hashtable)value);
            }
        }
        else if (value is List<Hashtable>)
        {
            GUITemplateList templateList = target.GetComponent<GUITemplateList>();
            if (templateList != null)
            {
                templateList.OnUpdateGUI((List<Hashtable>)value);
            }
        }
        else if (value is GUITemplateList.IndexUpdate)
        {
            GUITemplateList templateList = target.GetComponent<GUITemplateList>();
            if (templateList != null)
            {
                templateList.OnUpdateGUI((GUITemplateList.IndexUpdate)value);
            }
        }
        else if (value is InputManager.ButtonType)
        {
            SetButtonIcon buttonIcon = target.GetComponent<SetButtonIcon>();
            if (buttonIcon != null)
            {
                buttonIcon.SetButton((InputManager.ButtonType)value);
            }
        }
        else if (value is GameObject)
        {
            GUITemplateSpawner spawner = target.GetComponent<GUITemplateSpawner>();
            if (spawner != null)
            {
                spawner.Spawn((GameObject)value);
            }
        }
        else
        {
            Log.Warning("GUITemplate " + name + ": no use for a " + value.GetType().Name + " on " + target.name, LogLevel.Low_Priority, LogSource.Menu, this);
        }
    }

    /// <summary>
    /// Runs the actions in order. An action tagged Non carries a plain value and is applied as one,
    /// except after WorldOffset, whose following Non entry holds the transform to follow:
    /// - SetActive (bool): shows or hides the object;
    /// - Color (Color): the colour of its Graphic, or of the first Graphic below it;
    /// - Scale (float): the scale of its GUIFillBar, else its local scale;
    /// - WorldOffset (Vector3), then the transform: its WorldToScreen follows that transform at that
    ///   offset;
    /// - WorldPosition (Vector3): its WorldToScreen stays over that point;
    /// - Enabled (bool): enables or disables its main component (GetBindingTarget) when that is a
    ///   Behaviour.
    /// </summary>
    private void ApplyViewData(Transform target, ViewData viewData)
    {
        ViewDataAction[] actions = viewData.Actions;
        for (int i = 0; i < actions.Length; i++)
        {
            ViewDataAction action = actions[i];
            switch (action.DataAction)
            {
                case ViewData.Action.Non:
                    ApplyValue(target, action.Arg);
                    break;

                case ViewData.Action.SetActive:
                    target.gameObject.SetActive((bool)action.Arg);
                    break;

                case ViewData.Action.Color:
                    SetColor(target, (Color)action.Arg);
                    break;

                case ViewData.Action.Scale:
                    SetScale(target, (float)action.Arg);
                    break;

                case ViewData.Action.WorldOffset:
                    WorldToScreen follower = target.GetComponent<WorldToScreen>();
                    Transform parent = null;
                    if (i + 1 < actions.Length && actions[i + 1].DataAction == ViewData.Action.Non)
                    {
                        i++;
                        parent = actions[i].Arg as Transform;
                    }
                    if (follower != null)
                    {
                        if (parent != null)
                        {
                            follower.SetParent(parent, (Vector3)action.Arg);
                        }
                        else
                        {
                            follower.worldOffset = (Vector3)action.Arg;
                        }
                    }
                    break;

                case ViewData.Action.WorldPosition:
                    WorldToScreen positioner = target.GetComponent<WorldToScreen>();
                    if (positioner != null)
                    {
                        positioner.worldParent = null;
                        positioner.worldPosition = (Vector3)action.Arg;
                        positioner.UpdatePosition();
                    }
                    break;

                case ViewData.Action.Enabled:
                    Behaviour behaviour = GetMainComponent(target) as Behaviour;
                    if (behaviour != null)
                    {
                        behaviour.enabled = (bool)action.Arg;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Its GUITemplate, GUITemplateList, TMP_Text, Text or Image, in that order, or null.
    /// </summary>
    private static Component GetMainComponent(Transform target)
    {
        Component component = target.GetComponent<GUITemplate>();
        if (component == null)
        {
            component = target.GetComponent<GUITemplateList>();
        }
        if (component == null)
        {
            component = target.GetComponent<TMP_Text>();
        }
        if (component == null)
        {
            component = target.GetComponent<Text>();
        }
        if (component == null)
        {
            component = target.GetComponent<Image>();
        }
        return component;
    }

    private static void SetText(Transform target, string text)
    {
        TextLocalizer localizer = GetComponentOnOrBelow<TextLocalizer>(target);
        if (localizer != null)
        {
            localizer.SetLocalization(new LocalizationInfo(text));
            return;
        }

        TMP_Text textPro = GetComponentOnOrBelow<TMP_Text>(target);
        if (textPro != null)
        {
            textPro.text = text;
            return;
        }

        Text uiText = GetComponentOnOrBelow<Text>(target);
        if (uiText != null)
        {
            uiText.text = text;
        }
    }

    private static void SetText(Transform target, LocalizationInfo text)
    {
        TextLocalizer localizer = GetComponentOnOrBelow<TextLocalizer>(target);
        if (localizer != null)
        {
            localizer.SetLocalization(text);
        }
        else
        {
            SetText(target, text.GetText());
        }
    }

    /// <summary>
    /// The component on target itself, else the first one below it.
    /// </summary>
    private static T GetComponentOnOrBelow<T>(Transform target) where T : Component
    {
        T component = target.GetComponent<T>();
        if (component == null)
        {
            component = target.GetComponentInChildren<T>(true);
        }
        return component;
    }

    /// <summary>
    /// Empties a GUITemplateList, else clears the sprite of an Image, else the text of a TMP_Text or
    /// Text, whichever the object itself has.
    /// </summary>
    private static void ClearValue(Transform target)
    {
        GUITemplateList templateList = target.GetComponent<GUITemplateList>();
        if (templateList != null)
        {
            templateList.OnUpdateGUI((List<Hashtable>)null);
            return;
        }

        Image image = target.GetComponent<Image>();
        if (image != null)
        {
            image.sprite = null;
            return;
        }

        TMP_Text textPro = target.GetComponent<TMP_Text>();
        if (textPro != null)
        {
            textPro.text = string.Empty;
            return;
        }

        Text uiText = target.GetComponent<Text>();
        if (uiText != null)
        {
            uiText.text = string.Empty;
        }
    }

    private static void SetSprite(Transform target, Sprite sprite)
    {
        Image image = target.GetComponent<Image>();
        if (image != null)
        {
            image.sprite = sprite;
        }
    }

    private static void SetValue(Transform target, float value)
    {
        GUIFillBar fillBar = target.GetComponent<GUIFillBar>();
        if (fillBar != null)
        {
            fillBar.value = value;
            return;
        }

        CanvasGroup canvasGroup = target.GetComponent<CanvasGroup>();
        if (canvasGroup != null)
        {
            canvasGroup.alpha = value;
            return;
        }

        Image image = target.GetComponent<Image>();
        if (image != null)
        {
            image.fillAmount = value;
        }
    }

    private static void SetColor(Transform target, Color color)
    {
        Graphic graphic = GetComponentOnOrBelow<Graphic>(target);
        if (graphic != null)
        {
            graphic.color = color;
        }
    }

    private static void SetScale(Transform target, float scale)
    {
        GUIFillBar fillBar = target.GetComponent<GUIFillBar>();
        if (fillBar != null)
        {
            fillBar.Scale = scale;
        }
        else
        {
            target.localScale = Vector3.one * scale;
        }
    }
}
