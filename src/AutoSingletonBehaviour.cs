/*
 * Keeps a single persistent T alive across scene loads: the first copy to wake registers itself
 * and runs Init, while later copies destroy their GameObject; InstantiateAutoSingleton creates one
 * on demand.
 */
using UnityEngine;

/// <summary>
/// Автоматический создаваемый синглтон
/// </summary>
/// <typeparam name="T"></typeparam>
[DisallowMultipleComponent]
public abstract class AutoSingletonBehaviour<T> : MonoBehaviour
    where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    /// <summary>
    /// Инициализация.
    /// Предполагается вызывать вместо Awake
    /// </summary>
    protected abstract void Init();

    protected static void InstantiateAutoSingleton()
    {
        if (Instance == null)
            Instantiate(new GameObject()).AddComponent<T>();
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = GetComponent<T>();
            // DontDestroyOnLoad only applies to root objects, so the parent is cleared first.
            gameObject.transform.parent = null;
            DontDestroyOnLoad(gameObject);
            gameObject.name = GetType().Name;

            Init();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
}
