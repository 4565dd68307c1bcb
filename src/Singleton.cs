/*
 * Gives each derived component a static Instance. The first to Awake is kept, and later ones
 * destroy only their own component at once.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            return instance;
        }
    }

    public virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
        else
        {
            DestroyImmediate(this);
        }
    }
}
