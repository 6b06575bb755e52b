/*
 * ScriptableObject edited in the Inspector that describes one game event; each property exposes a
 * serialized field read-only.
 */
using CustomAttributes;
using UnityEngine;

public class GameEventConfig : ScriptableObject
{
    [SerializeField, Expand("type")]
    private GameEventTypeInfo type;
    [SerializeField, EnumAsString(typeof(LocalizationKey), "COMMAND")]
    private string nameId = "";
    [SerializeField]
    private bool alive;
    [SerializeField]
    private int maxQuantity = -1;
    /// <summary>
    /// ActiveGameEvent.Update finishes the event once accumulated time reaches this, so zero or
    /// less finishes it on the first update.
    /// </summary>
    [SerializeField]
    private float duration;
    [SerializeField]
    private float cooldown;
    [SerializeField]
    private int callsToAdd;
    [SerializeField]
    private int id;

    /// <summary>
    /// Name and Type both come from the serialized type info.
    /// </summary>
    public string TypeName
    {
        get
        {
            return type.Name;
        }
    }

    public GameEventType Type
    {
        get
        {
            return type.Type;
        }
    }

    public string NameId
    {
        get
        {
            return nameId;
        }
    }

    public bool Alive
    {
        get
        {
            return alive;
        }
    }

    public int MaxQuantity
    {
        get
        {
            return maxQuantity;
        }
    }

    public float Cooldown
    {
        get
        {
            return cooldown;
        }
    }

    public float Duration
    {
        get
        {
            return duration;
        }
    }

    public int CallsToAdd
    {
        get
        {
            return callsToAdd;
        }
    }

    public int Id
    {
        get
        {
            return id;
        }
    }
}
