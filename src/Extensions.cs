/*
 * Stateless helpers used across the game: component-wise vector math, alpha setters, a UI button
 * press routed through AC's menu event system, random sampling, child lookups, list reordering and
 * ID allocation, a persistence check, colour and texture creation, and easing curves over 0 to 1.
 * Each works only on its arguments, except the random ones, which draw on UnityEngine.Random.
 */
using AC;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public static class Extensions
{
    /// <summary>
    /// Mathf.Round sends halves to the even integer, so (1.5, 2.5, 3.4) becomes (2, 2, 3).
    /// </summary>
    public static Vector3 RoundComponents(this Vector3 vector)
    {
        return new Vector3(Mathf.Round(vector.x), Mathf.Round(vector.y), Mathf.Round(vector.z));
    }

    public static Vector3 MultiplyComponents(this Vector3 vector1, Vector3 vector2)
    {
        return new Vector3(vector1.x * vector2.x, vector1.y * vector2.y, vector1.z * vector2.z);
    }

    public static Vector3 ToVector3(this Vector2 v)
    {
        return new Vector3(v.x, v.y, 0);
    }

    public static Vector2 ToVector2(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    public static Vector3 WithX(this Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }

    public static Vector3 WithY(this Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }

    public static Vector3 WithZ(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static Vector2 WithX(this Vector2 v, float x)
    {
        return new Vector2(x, v.y);
    }

    public static Vector2 WithY(this Vector2 v, float y)
    {
        return new Vector2(v.x, y);
    }

    public static Vector2 Sum(this IEnumerable<Vector2> vectors)
    {
        // The sequence is enumerated twice, once per axis; an empty one gives Vector2.zero.
        float xSum = vectors.Sum(v => v.x);
        float ySum = vectors.Sum(v => v.y);
        return new Vector2(xSum, ySum);
    }

    public static void SetAlpha(this Image i, float a)
    {
        // Color is a struct, so the changed copy has to be assigned back.
        Color c = i.color;
        c.a = a;
        i.color = c;
    }

    public static void SetAlpha(this SpriteRenderer s, float a)
    {
        Color c = s.color;
        c.a = a;
        s.color = c;
    }
    
    public static void SetAlpha(this Text t, float a)
    {
        Color c = t.color;
        c.a = a;
        t.color = c;
    }
    
    public static void PressButton(this Button button)
    {
        // Sends a submit event to the button through the EventSystem of AC's player menus, the
        // same handler a submit key press reaches; KickStarter.playerMenus must be set up.
        ExecuteEvents.Execute(button.gameObject, new UnityEngine.EventSystems.BaseEventData(KickStarter.playerMenus.EventSystem), ExecuteEvents.submitHandler);
    }
    
    public static Vector3 RandomPointInBounds(this Bounds bounds)
    {
        return new Vector3(
            UnityEngine.Random.Range(bounds.min.x, bounds.max.x),
            UnityEngine.Random.Range(bounds.min.y, bounds.max.y),
            UnityEngine.Random.Range(bounds.min.z, bounds.max.z)
        );
    }
    
    public static List<GameObject> GetChildren(this GameObject parent)
    {
        List<GameObject> result = new List<GameObject>();
        foreach (Transform child in parent.transform)
        {
            result.Add(child.gameObject);
        }
        return result;
    }
    
    public static List<Transform> GetChildren(this Transform parent)
    {
        List<Transform> result = new List<Transform>();
        foreach (Transform child in parent)
        {
            result.Add(child);
        }
        return result;
    }
    
    public static GameObject GetChild(this GameObject parent, string name)
    {
        // Returns the first direct child with this exact name, or null; deeper descendants are not
        // searched.
        foreach (Transform child in parent.transform)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
        }

        return null;
    }

    public static void Move<T>(this List<T> list, int oldIndex, int newIndex)
    {
        T temp = list[oldIndex];
        // newIndex counts after the removal: moving index 0 to 2 in [a, b, c, d] gives [b, c, a,
        // d].
        list.RemoveAt(oldIndex);
        list.Insert(newIndex, temp);
    }

    public static bool IsPersistent(this GameObject gameObject)
    {
        // Counts as persistent when the object sits in the DontDestroyOnLoad scene, or when its
        // scene has no name and build index -1.
        if (gameObject.scene.name == "DontDestroyOnLoad" ||
            gameObject.scene.name == null && gameObject.scene.buildIndex == -1)
        {
            return true;
        }
        return false;
    }

    public static Color CreateColor(int hex)
    {
        // Formats the value as six uppercase hex digits, so 0xFF8000 becomes "#FF8000", an opaque
        // orange.
        ColorUtility.TryParseHtmlString("#" + hex.ToString("X6"), out Color color);
        return color;
    }
    
    public static Texture2D CreateColorTexture(Color color)
    {
        Texture2D tex = new Texture2D(1, 1);
        tex.SetPixel(0, 0, color);
        tex.Apply();
        return tex;
    }
    
    public static bool IsPlaying(this Animator animator)
    {
        // Checks layer 0 only; true while the current state's normalized time is below 1, that is,
        // before its first pass completes.
        return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f;
    }
    
    public static float EaseIn(float x)
    {
        // Each easing maps 0 to 0 and 1 to 1; inputs are meant to lie between them.
        return x * x;
    }

    public static float EaseOutQuad(float x)
    {
        return 1 - (1 - x) * (1 - x);
    }

    public static float EaseInOutSine(float x)
    {
        return -(Mathf.Cos(Mathf.PI * x) - 1) / 2;
    }

    public static float EaseInOutQuad(float x)
    {
        // The two halves meet at 0.5: 2*0.5*0.5 and 1 - 1/2 both give 0.5.
        return x < 0.5f ? (2 * x) * x : 1 - Mathf.Pow(-2 * x + 2, 2) / 2;
    }
    
    public static float EaseInOutQuint(float x)
    {
        // For example, x = 0.25 gives 16 * 0.25^5 = 0.015625.
        return x < 0.5f ? 16 * x * x * x * x * x : 1 - Mathf.Pow(-2 * x + 2, 5) / 2;
    }

    /// <summary>
    /// Returns whether the trimmed text starts with "[expression:"
    /// </summary>
    public static bool HasExpression(this string text)
    {
        return text.Trim().StartsWith("[expression:");
    }

    /// <summary>
    /// Returns a random element for the IReadOnlyList and uses the lastIndex to remove the last returned element
    /// eg: Number of elements is 1, lastIndex is 0 => Calling GetRandomElement(list ref lastIndex) will always return elements[0], lastIndex will stay 0
    ///
    /// Number of elements is 5, lastIndex is 0 => Call #1  returns elements[3], lastIndex will be 3
    ///                                            Call #2  returns elements[0], lastIndex will be 0
    ///                                            Call #13 returns elements[3], lastIndex will be 3
    /// </summary>
    public static T GetRandomElement<T>(this IReadOnlyList<T> list, ref int lastIndex)
    {
        // A single element returns without touching lastIndex.
        if (list.Count == 1) return list[0];
        
        int randomIndex;
        do
        {
            // Redraws until the index differs from lastIndex, so with two or more elements the
            // same one never comes twice in a row.
            randomIndex = UnityEngine.Random.Range(0, list.Count);
        } while (randomIndex == lastIndex);
        
        lastIndex = randomIndex;
        return list[randomIndex];
    }
    
    /// <summary>
    /// Returns a random element for the IReadOnlyList
    /// </summary>
    public static T GetRandomElement<T>(this IReadOnlyList<T> list)
    {
        // The int overload of Random.Range excludes its max, so the index stays in range; an empty
        // list gives default.
        return list.Count == 0 ? default : list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static int GetFirstUnusedID<T>(this List<T> list, Func<T, int> getID)
    {
        // Gives the smallest non-negative integer not used as an ID; for example, IDs {0, 1, 3}
        // give 2, and an empty list gives 0.
        IOrderedEnumerable<int> ids = list.Select(getID).OrderBy(x => x);
        return Enumerable.Range(0, int.MaxValue)
            .Except(ids).FirstOrDefault();
    }
    
    /// <summary>
    /// Shuffles the array in place using the Fisher-Yates shuffle algorithm
    /// </summary>
    public static void Shuffle<T>(this T[] list)
    {
        int n = list.Length;
        while (n > 1) 
        {
            n--;
            // k runs from 0 to n inclusive, so an element may stay where it is.
            int k = UnityEngine.Random.Range(0, n + 1);  
            (list[k], list[n]) = (list[n], list[k]);
        }
    }
}
