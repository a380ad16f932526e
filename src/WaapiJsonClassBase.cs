/*
 * Gives JSON round-tripping through Unity's JsonUtility: ToString and the implicit string
 * conversion serialize the instance, and Create deserializes text into T.
 */
using UnityEngine;

public class WaapiJsonClassBase<T>
{
    public override string ToString()
    {
        return JsonUtility.ToJson(this);
    }

    public static implicit operator string(WaapiJsonClassBase<T> obj)
    {
        return obj.ToString();
    }

    public static T Create(string FromJson)
    {
        return JsonUtility.FromJson<T>(FromJson);
    }
}
