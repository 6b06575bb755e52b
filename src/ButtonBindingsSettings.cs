/*
 * Asset holding button bindings, each storing a binding name picked from the ButtonBindingsType
 * names, an axis name and a sprite. The enum value itself is not serialized. After Unity
 * deserializes the asset, each entry is rebuilt with its type parsed from the stored name, so
 * lookups by type and by name both work at runtime.
 */
using System;
using System.Collections.Generic;
using CustomAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "ButtonBindingsSettings", menuName = "Settings/ButtonBindingsSettings")]
public class ButtonBindingsSettings : ScriptableObject, ISerializationCallbackReceiver
{
    [Serializable]
    public class BindingInfo
    {
        [EnumAsString(typeof(ButtonBindingsType))]
        [SerializeField]
        protected string bindingName;
        [SerializeField]
        protected string axisName;
        [SerializeField]
        protected Sprite sprite;
        /// <summary>
        /// Not serialized; it is set only through the constructor, which OnAfterDeserialize calls.
        /// </summary>
        protected ButtonBindingsType bindingType;

        public ButtonBindingsType BindingsType { get { return bindingType; } }
        public string BindingName { get { return bindingName; } }
        public string AxisName { get { return axisName; } }
        public Sprite Sprite { get { return sprite; } }
        public BindingInfo(ButtonBindingsType bindingType, string bindingName, string axisName, Sprite sprite)
        {
            this.bindingType = bindingType;
            this.bindingName = bindingName;
            this.axisName = axisName;
            this.sprite = sprite;
        }
    }

    [SerializeField]
    [Expand(false, false, "bindingName", "axisName", "sprite")]
    List<BindingInfo> bindings = new List<BindingInfo>();

    public BindingInfo Get(ButtonBindingsType type)
    {
        // Returns the first entry with this type; all entries whose names failed to parse share
        // Unused, so a lookup of Unused finds only the first of them.
        BindingInfo info = bindings.Find(x => x.BindingsType == type);
        if (info != null)
        {
            return info;
        }
        return null;
    }

    public BindingInfo Get(string name)
    {
        // Exact, case-sensitive match; a duplicate name resolves to the earliest entry.
        BindingInfo info = bindings.Find(x => x.BindingName == name);
        if (info != null)
        {
            return info;
        }
        return null;
    }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        for (int i = 0; i < bindings.Count; i++)
        {
            try
            {
                // Enum.Parse also accepts numeric strings, so a stored name such as "2" maps to
                // the member with that value.
                ButtonBindingsType eType = (ButtonBindingsType)Enum.Parse(typeof(ButtonBindingsType), bindings[i].BindingName);
                // The entry is replaced with a new instance because its type field cannot be
                // written from this class.
                bindings[i] = new BindingInfo(eType, bindings[i].BindingName, bindings[i].AxisName, bindings[i].Sprite);
            }
            catch (Exception)
            {
                // Null, empty or unknown names throw inside Enum.Parse and end up here as Unused,
                // keeping the other fields.
                bindings[i] = new BindingInfo(ButtonBindingsType.Unused, bindings[i].BindingName, bindings[i].AxisName, bindings[i].Sprite);
            }
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize()
    {
    }

}
