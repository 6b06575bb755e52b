/*
 * Keeps one T alive across scene loads: the first copy to wake registers itself, moves to the
 * scene root so DontDestroyOnLoad applies, and runs Init; any later copy destroys its whole
 * GameObject.
 */
using UnityEngine;

/// <summary>
/// Простейший синглтон
/// </summary>
/// <typeparam name="T"></typeparam>
[DisallowMultipleComponent]
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    /// <summary>
    /// Инициализация.
    /// Предполагается вызывать вместо Awake
    /// </summary>
    protected abstract void Init();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = GetComponent<T>();
            gameObject.transform.parent = null;
            DontDestroyOnLoad(gameObject);

            Init();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
}
