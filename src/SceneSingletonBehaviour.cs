using UnityEngine;

/// <summary>
/// Синглтон который живет только в пределах своей сцены
/// </summary>
/// <typeparam name="T"></typeparam>
[DisallowMultipleComponent]
public abstract class SceneSingletonBehaviour<T> : MonoBehaviour
    where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    /// <summary>
    /// Инициализация.
    /// Предполагается вызывать вместо Awake
    /// </summary>
    protected abstract void Init();

    /// <summary>
    /// The first instance wins; any later copy destroys its whole GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = GetComponent<T>();

            Init();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Clears Instance only if this object owns it, so destroying a rejected duplicate leaves the
    /// real instance in place.
    /// </summary>
    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
