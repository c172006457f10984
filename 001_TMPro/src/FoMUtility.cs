/*
 * Static helpers for component checks on GameObjects, ID and name registration, list shuffling and
 * copying, reflection lookups, an enum toolbar, parenting, signed angles and turn classification,
 * texture resizing, progress fractions, text gizmos and text file loading. Registration runs from
 * RegisterIDLevelObject into RegisterIDObject, which gathers every active T in the scene. The list
 * overload then assigns an ID through FoMGUID and passes naming to ValidateName and GetUniqueName.
 * The three static component lists are shared buffers, and each IsPlayer, IsCharacter or IsAI call
 * replaces their contents. GetAlignmentType builds on the axis-based AngleBetween and returns an
 * AlignType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System.IO;

/// <summary>
/// Exposes a few functions that are proving difficult to find in the scripting API 
/// and pretty handy for streamlining text file importing and serialization
/// </summary>

public static class FoMUtility
{
    /// <summary>
    /// Produced only by GetAlignmentType from the signed angle about the up axis, where positive
    /// means turning right. Invalid is returned only when none of its range checks matches.
    /// </summary>
    public enum AlignType
    {
        Lerp,       /* -45 to +45 degrees */
        Left90,     /* -135 to -45 degrees */
        Right90,    /* 45 to 135 degrees */
        Left180,    /* lt -135 degrees */
        Right180,   /* gte 135 degrees */
        Invalid,
    }
    /// <summary>
    /// Reused buffers for IsCharacter, IsPlayer and IsAI to keep GetComponents allocations to a minimum
    /// </summary>
    private static List<FoMPlayerController> m_playerList = new List<FoMPlayerController>();
    private static List<VisualCharacter> m_characterList = new List<VisualCharacter>();
    private static List<BaseCritter> m_aiList = new List<BaseCritter>();

    #region // Character Helpers
    public static bool IsPlayer(GameObject obj)
    {
        // The list overload refills the shared m_playerList instead of allocating an array, so the
        // list holds only the latest call's results.
        obj.GetComponents<FoMPlayerController>(m_playerList);
        return m_playerList.Count > 0;
    }
    public static bool IsCharacter(GameObject obj)
    {
        obj.GetComponents<VisualCharacter>(m_characterList);
        return m_characterList.Count > 0;
    }
    public static bool IsInterestPoint(GameObject obj)
    {
        // Relies on UnityEngine.Object's bool conversion, so a missing or destroyed component
        // gives false; no shared buffer is used here.
        return obj.GetComponent<PointOfInterest>();
    }
    public static bool IsAI(GameObject obj)
    {
        obj.GetComponents<BaseCritter>(m_aiList);
        return m_aiList.Count > 0;
    }
    #endregion

    /// <summary>
    /// Strips trailing numbers and spaces from a name, e.g. "Object 10" becomes "Object",
    /// and appends a counter until the name is unique within the list
    /// </summary>
    /// <param name="list"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string GetUniqueName<T>(List<T> list, string name) where T : IObjectID
    {
        // strip away numbers if we are passed a full object name
        name = name.TrimEnd("0123456789 ".ToCharArray());
        // Only names that begin with the stripped base can clash, so the search is narrowed to
        // them. Example: the list holds "Crate" and "Crate 2", and "Crate 7" trims to "Crate".
        // "Crate" is taken, so the counter goes to 2; "Crate 2" is taken, so "Crate 3" is
        // returned. The first suffix tried is always 2, and a base with no clash comes back with
        // no suffix.
        var others = list.FindAll(x => x.Name.StartsWith(name));

        string newName = name;
        int counter = 1;
        while (others.Exists(x => x.Name == newName))
        {
            counter++;
            newName = name + " " + counter;
        }

        return newName;
    }

    /// <summary>
    /// Same search as the string overload, but the object's own entry is excluded by ID, so an
    /// object already in the list never clashes with itself. Trimming removes every trailing digit
    /// and space, so "Box2" becomes "Box". Example: renaming the only "Tree 2" trims to "Tree",
    /// finds no other match and returns "Tree".
    /// </summary>
    public static string GetUniqueName<T>(List<T> list, IObjectID iObject) where T : IObjectID
    {
        string name = iObject.Name.TrimEnd("0123456789 ".ToCharArray());
        var others = list.FindAll(x => x.Name.StartsWith(name) && x.ID != iObject.ID);

        string newName = name;
        int counter = 1;
        while (others.Exists(x => x.Name == newName))
        {
            counter++;
            newName = name + " " + counter;
        }

        return newName;
    }

    /// <summary>
    /// Builds a name without checking any list. An objectID above zero is appended after a space,
    /// so Name "Door" with objectID 4 gives "Door 4"; zero or negative leaves Name unchanged.
    /// </summary>
    public static string GetUniqueName(IDObject obj)
    {
        string name = obj.Name;

        if (obj.objectID > 0)
        {
            name += " " + obj.objectID;
        }
        return name;
    }

    public static bool RegisterIDLevelObject<T>(T idObject) where T : IDObject
    {
        return RegisterIDLevelObject<T>(idObject, true, true);
    }
    /// <summary>
    /// Registers as RegisterIDObject does, then copies the validated Name into the engine-level
    /// name, but only when names were validated.
    /// </summary>
    public static bool RegisterIDLevelObject<T>(T idOBject, bool validateName, bool validateID) where T : IDObject
    {
        if (RegisterIDObject<T>(idOBject, validateName, validateID) == true)
        {
            if (validateName == true)
            {
                idOBject.name = idOBject.Name;
            }
            return true;
        }
        return false;
    }

    public static bool RegisterIDObject<T>(T idObject) where T : IDObject
    {
        return RegisterIDObject<T>(idObject, true, true);
    }

    public static bool RegisterIDObject<T>(T idObject, bool validateName, bool validateID) where T : IDObject
    {
        // FindObjectsOfType returns active loaded objects, which includes idObject itself when it
        // is active. The ID exclusion in GetUniqueName keeps it from clashing with its own name.
        T[] temp = GameObject.FindObjectsOfType<T>();
        List<T> objs = new List<T>();
        for (int i = 0; i < temp.Length; ++i)
            objs.Add(temp[i]);
        return RegisterIDObject<T>(idObject, objs, validateName, validateID);
    }

    public static bool RegisterIDObject<T>(T idObject, List<T> objs, bool validateName, bool validateID) where T : IObjectID
    {
        // An empty ID is always replaced; a non-empty ID is kept only when validateID is false.
        // GenerateValidID receives the current ID, the candidate list and the object itself.
        if(FoMGUID.IsEmpty(idObject.ID) || validateID == true)
            idObject.ID = FoMGUID.GenerateValidID<T>(idObject.ID, objs, idObject);
        if (validateName == true)
            ValidateName<T>(objs, idObject);
        return true;
    }

    /// <summary>
    /// A null or empty Name first becomes the full type name from Type.ToString, including the
    /// namespace, and is then made unique. Validation therefore also strips trailing digits and
    /// spaces from a name that already has them.
    /// </summary>
    private static void ValidateName<T>(List<T> objects, T obj) where T : IObjectID
    {
        if (string.IsNullOrEmpty(obj.Name) == true)
        {
            obj.Name = (obj.GetType()).ToString();
        }

        obj.Name = GetUniqueName<T>(objects, obj);
    }

    /// <summary>
    /// http://stackoverflow.com/questions/273313/randomize-a-listt-in-c
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    public static void Shuffle<T>(this IList<T> list)
    {
        // Fisher–Yates: n walks down from the last index, and each slot swaps with a random index
        // in 0..n; the int Range excludes its max, hence n + 1. Example with 3 items: n=2 picks k
        // in 0..2, then n=1 picks k in 0..1. Lists with 0 or 1 items are left as they are. Results
        // follow UnityEngine.Random's state.
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    #region // REFLECTION METHODS
    /// <summary>
    /// GetProperty and GetField given only a name find public members, instance or static. A
    /// property is tried first, and a field only when no property has that name.
    /// </summary>
    public static bool HasProperty(Type src, string propName)
    {
        PropertyInfo propInfo = src.GetProperty(propName);
        if (propInfo == null)
        {
            return (src.GetField(propName) != null);
        }
        return (propInfo != null);
    }

    /// <summary>
    /// http://stackoverflow.com/questions/1196991/get-property-value-from-string-using-reflection-in-c-sharp
    /// 
    /// This method gets the property or field value on a dynamic src-object.  Caution is advised to make sure
    /// that the program path deal with the fact that the returned object will not have any strongly-typing.
    /// </summary>
    /// <param name="src"></param>
    /// <param name="propName"></param>
    /// <returns></returns>
    public static object GetPropertyValue(object src, string propName)
    {
        // A property wins over a field of the same name. HasProperty uses the same lookup order,
        // so it tells whether this call can find a member.
        PropertyInfo propInfo = src.GetType().GetProperty(propName);
        if (propInfo == null)
        {
            FieldInfo fieldInfo = src.GetType().GetField(propName);
            return fieldInfo.GetValue(src);
        }
        return src.GetType().GetProperty(propName).GetValue(src, null);
    }

    /// <summary>
    /// Same lookup as GetPropertyValue, but the null target means only static members can be read.
    /// </summary>
    public static object GetStaticPropertyValue(Type src, string propName)
    {
        PropertyInfo propInfo = src.GetProperty(propName);
        if (propInfo == null)
        {
            FieldInfo fieldInfo = src.GetField(propName);
            return fieldInfo.GetValue(null);
        }
        return src.GetProperty(propName).GetValue(null, null);
    }
    #endregion

    // http://forum.unity3d.com/threads/68081-EditorGUILayout.Popup-enum-values
    public static T EnumToolbar<T>(T selected) where T : IConvertible
    {
        // The enum value doubles as the toolbar index, and the picked index is turned back into a
        // value. This round-trips only when the enum's values run 0, 1, 2… in declaration order.
        // GUILayout calls need an OnGUI context.
        if (typeof(T).IsEnum)
        {
            string[] names = Enum.GetNames(typeof(T));
            int index = GUILayout.Toolbar(Convert.ToInt32(selected), names);
            return (T)Enum.ToObject(typeof(T), index);
        }
        else
        {
            throw new ArgumentException("Argument must be an enum");
        }
    }

    /// <summary>
    /// Always creates the object as editable.
    /// </summary>
    public static T CreateParentedGameObjectWithComponent<T>(string name, Transform parent) where T : Component
    {
        var gameobject = CreateParentedGameObject(name, parent, true);
        return gameobject.AddComponent<T>();
    }

    /// <summary>
    /// Transform.SetParent keeps world position by default, so zeroing local position and rotation
    /// afterwards snaps the new object onto the parent. A null parent leaves it at the scene root,
    /// at the origin. Passing editable false sets HideFlags.NotEditable, so the Inspector blocks
    /// edits.
    /// </summary>
    public static GameObject CreateParentedGameObject(string name, Transform parent, bool editable = true)
    {
        var gameobject = new GameObject(name);
        gameobject.transform.SetParent(parent);
        gameobject.transform.localPosition = Vector3.zero;
        gameobject.transform.localRotation = Quaternion.identity;
        if (editable == false)
        {
            gameobject.hideFlags = HideFlags.NotEditable;
        }
        return gameobject;
    }

    /// <summary>
    /// Sets the parent of the target to the parent, and zeros out the positional
    /// information of the target transform.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="parent"></param>
    public static void SetParent(Transform target, Transform parent, bool resetScale = false)
    {
        // SetParent keeps world values, so without resetScale the local scale is adjusted to
        // preserve world scale under the new parent.
        target.SetParent(parent);
        target.localPosition = Vector3.zero;
        target.localRotation = Quaternion.identity;

        if (resetScale == true)
        {
            target.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Returns an effectively a signed angle for the XY plane.
    /// http://wiki.unity3d.com/index.php?title=3d_Math_functions#Working_with_Angles_and_Signed_Angles
    /// </summary>
    /// <param name="one"></param>
    /// <param name="two"></param>
    /// <returns></returns>
    public static float AngleBetween(Vector2 one, Vector2 two)
    {
        // The Vector2 inputs widen to Vector3 with z = 0, so the sign of the cross product's z
        // gives the direction, and counter-clockwise is positive. Example: one (1,0) and two (0,1)
        // give +90; swapped they give -90. The result lies in -180..180.
        float angle = Vector2.Angle(one, two);
        Vector3 cross = Vector3.Cross(one, two);
        if (cross.z < 0f)
        {
            angle = -angle;
        }
        return angle;
    }

    /// <summary>
    /// http://stackoverflow.com/questions/5188561/signed-angle-between-two-3d-vectors-with-same-origin-within-the-same-plane
    /// </summary>
    /// <param name="one"></param>
    /// <param name="two"></param>
    /// <param name="axis"></param>
    /// <returns></returns>
    public static float AngleBetween(Vector3 one, Vector3 two, Vector3 axis)
    {
        // Cross(axis, one) points 90 degrees from one around axis, and two leaning that way gets a
        // positive sign. Example with axis up and one forward: the cross is right, so two = right
        // gives +90 and two = left gives -90. A dot of exactly zero takes the negative sign, so
        // two directly behind one gives -180. Vector3.Angle measures in 3D without projecting onto
        // the plane, so vertical components add to the magnitude.
        Vector3 cross = Vector3.Cross(axis, one);
        float dotProduct = Vector3.Angle(two, one);
        float sign = (Vector3.Dot(two, cross) > 0f) ? 1 : -1;
        float angle = sign * dotProduct;
        return angle;
    }

    public static AlignType GetAlignmentType(Vector3 forward, Vector3 targetHeading)
    {
        
        float angle = AngleBetween(forward, targetHeading, Vector3.up);
        // Checks run in order, so shared boundaries go to the earlier case: exactly ±45 is Lerp,
        // -135 is Left90 and 135 is Right90. Example: 100 gives Right90 and -180 gives Left180.
        if (angle >= -45f && angle <= 45f)
        {
            return AlignType.Lerp;
        }
        else if (angle <= -45f && angle >= -135)
        {
            return AlignType.Left90;
        }
        else if (angle >= 45f && angle <= 135f)
        {
            return AlignType.Right90;
        }
        else if (angle <= -135f)
        {
            return AlignType.Left180;
        }
        else if (angle >= 135f)
        {
            return AlignType.Right180;
        }
        return AlignType.Invalid;
    }

    /// <summary>
    /// http://wiki.unity3d.com/index.php?title=TextureScale
    /// </summary>
    /// <param name="tex"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static Texture2D ResizeTexture(Texture2D tex, int width, int height, int algo)
    {
        // The source must be readable for GetPixel. Only algo 0 (nearest) and 1 (bilinear) fill
        // the result and Apply it; any other value returns it with no pixels written.
        Texture2D result = new Texture2D(width, height);

        Texture2D source = tex;

        // texture scaling methods
        switch (algo)
        {
            case 0:
                {
                    // Ratio of source size to target size. Example: 256 wide to 64 wide gives 4,
                    // so target column i reads source column floor(4i).
                    float scaleX = (float)(source.width) / width;
                    float scaleY = (float)(source.height) / height;

                    // nearest neighbour sampling
                    for (int i = 0; i < result.width; i++)
                    {
                        for (int j = 0; j < result.height; j++)
                        {
                            result.SetPixel(i, j, source.GetPixel((int)Mathf.Floor(i * scaleX), (int)(Mathf.Floor(j * scaleY))));
                        }
                    }
                    result.Apply();
                    break;
                }
            case 1:
                {
                    /* Bilinear algorithm

                         f(i+a, j+b) =   (1-a)(1-b)f(i,j)   + a(1-b)f(i+1,j)
                                    + b(1-a)f(i,j+1) +  abf(i+1,j+1)

                      So accessing 4 points, broken down into 2 lerps
                    */
                    float ax, ay, bx, by, xFloor, yFloor, k1, k2;
                    Color c1 = new Color(), c2 = new Color(), c3 = new Color(), c4 = new Color();


                    // Example: 4 wide to 8 wide gives 0.5. Column i = 3 maps to 1.5, so xFloor is
                    // 1, x2 is 2 and ax is 0.5, and columns 1 and 2 blend equally.
                    float sampleWidth = source.width / (float)width;
                    float sampleHeight = source.height / (float)height;
                    for (int i = 0; i < width; i++)
                    {
                        for (int j = 0; j < height; j++)
                        {
                            // Sample points 
                            xFloor = Mathf.Floor(i * sampleWidth);
                            yFloor = Mathf.Floor(j * sampleHeight);

                            // multiple sample point to account for row bump
                            int x2 = (int)xFloor + 1;
                            // At the last source column or row the neighbour would fall outside
                            // the texture, so the floor sample is reused, which clamps the edge.
                            if (x2 >= source.width)
                                x2 = (int)xFloor;
                            int y2 = (int)yFloor + 1;
                            if (y2 >= source.height)
                                y2 = (int)yFloor;

                            // distance between sample points
                            ax = (i * sampleWidth) - xFloor;
                            ay = (j * sampleHeight) - yFloor;
                            bx = 1.0f - ax;
                            by = 1.0f - ay;

                            // sample, sample, sample baby
                            c1 = source.GetPixel((int)xFloor, (int)yFloor);
                            c2 = source.GetPixel(x2, (int)yFloor);
                            c3 = source.GetPixel((int)xFloor, y2);
                            c4 = source.GetPixel(x2, y2);


                            // Calculate color
                            k1 = bx * c1.b + ax * c2.b;
                            k2 = bx * c3.b + ax * c4.b;
                            float b = by * k1 + ay * k2;

                            k1 = bx * c1.g + ax * c2.g;
                            k2 = bx * c3.g + ax * c4.g;
                            float g = by * k1 + ay * k2;

                            k1 = bx * c1.r + ax * c2.r;
                            k2 = bx * c3.r + ax * c4.r;
                            float r = by * k1 + ay * k2;

                            k1 = bx * c1.a + ax * c2.a;
                            k2 = bx * c3.a + ax * c4.a;
                            float a = by * k1 + ay * k2;

                            result.SetPixel(i, j, new Color(r, g, b, a));
                        }
                    }

                    result.Apply();
                    break;
                }
        }

        return result;
    }

    public static float GetProgress(int from, int to, int current)
    {
        return GetProgress((float)from, (float)to, (float)current);
    }

    public static float GetProgress(float from, float to, float current)
    {
        // Not clamped: from 10 and to 20 give 0.5 at 15 and 1.5 at 25. When from equals to, this
        // divides by zero and gives infinity or NaN. The int overload converts to float first, so
        // there is no integer truncation.
        return (current - from) / (to - from);
    }

    /// <summary>
    /// b/c collider.bounds return world space
    /// http://answers.unity3d.com/questions/29161/box-collider-edges.html
    /// </summary>
    /// <param name="text"></param>
    public static void DrawTextGizmos(Text text)
    {
        // Reads the generator's cached vertices, four per character, and takes vertices 4i and
        // 4i+2 as opposite corners of each glyph quad. Gizmos calls belong in OnDrawGizmos.
        TextGenerator gen = text.cachedTextGenerator;

        Matrix4x4 originalMatrix = Gizmos.matrix;
        // The vertices are in the Text's local space, and this matrix maps them to world space.
        // Restoring the matrix afterwards leaves later gizmos unaffected.
        Gizmos.matrix = text.transform.localToWorldMatrix;

        for (int i = 0; i < gen.characterCount; ++i)
        {
            Vector2 BL = new Vector2(gen.verts[i * 4].position.x, gen.verts[i * 4].position.y);
            Vector2 TR = new Vector2(gen.verts[i * 4 + 2].position.x, gen.verts[i * 4 + 2].position.y);

            Gizmos.DrawWireCube((BL + TR) / 2, TR - BL);
        }

        Gizmos.matrix = originalMatrix;
    }

    /// <summary>
    /// Reads a UTF-8 text file, throwing if it does not exist
    /// http://answers.unity3d.com/questions/331898/importing-text-file-using-unity.html
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string LoadTextFile(string path)
    {
        string text = null;
        // A missing file raises an IOException naming the path instead of returning null.
        if (File.Exists(path))
        {
            StreamReader sr = new StreamReader(path, System.Text.Encoding.UTF8);
            text = sr.ReadToEnd();
            sr.Close();
        }
        else
        {
            throw new System.IO.IOException("File not found: " + path);
        }

        return text;
    }

    /// <summary>
    /// Shallow copy of a list: the new list holds the same elements.
    /// </summary>
    public static List<T> CopyList<T>(List<T> list)
    {
        // Capacity is set to Count up front so that Add never resizes.
        List<T> copy = new List<T>(list.Count);
        for (int i = 0; i < list.Count; ++i)
            copy.Add(list[i]);
        return copy;
    }
}
