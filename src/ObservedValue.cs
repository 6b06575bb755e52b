/*
 * Holds a value and raises OnChanged each time the Value setter stores a different value, as
 * judged by Equals. SetIfGreater and SetIfLower go through that setter only when CompareTo ranks
 * the new value above or below the current one.
 */
using System;

public class ObservedValue<T> where T : IComparable
{
    /// <summary>
    /// Starts with an empty handler, so it can be raised without a null check.
    /// </summary>
    public event Action OnChanged = () => { };
    
    private T current;
    
    public ObservedValue(T value)
    {
        current = value;
    }

    public T Value
    {
        get { return current; }
        set
        {
            if (!current.Equals(value))
            {
                current = value;
                OnChanged();
            }
        }
    }

    public void SetIfGreater(T value)
    {
        if (value.CompareTo(current) > 0)
        {
            Value = value;
        }
    }

    public void SetIfLower(T value)
    {
        if (value.CompareTo(current) < 0)
        {
            Value = value;
        }
    }
}
