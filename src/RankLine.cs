/*
 * Shows one ranking row: a rank and a score through IntTextWrapperComponent, the user name in a
 * TextMeshPro field, and a badge Image. Each RankLineBase property reads or writes exactly one
 * serialized component, so code that fills rows never needs to know which text backend the prefab
 * uses.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RankLine : RankLineBase
{
    /// <summary>
    /// These fields default to null and must be assigned in the Inspector, because every accessor
    /// below dereferences them without a check.
    /// </summary>
    [SerializeField] private IntTextWrapperComponent rank = null;
    [SerializeField] private TextMeshProUGUI userName = null;
    [SerializeField] private IntTextWrapperComponent scores = null;
    [SerializeField] private Image badge = null;
    
    public override uint Rank
    {
        get
        {
            // The uint and int casts reinterpret the bits, so a stored -1 reads back as
            // 4294967295, and a Rank above int.MaxValue is stored as a negative int.
            return (uint)rank.Value;
        }
        set
        {
            rank.Value = (int)value;
        }
    }

    public override Color RankColor
    {
        get
        {
            // The color is set on the wrapper's Text component, so it tints only the rank number
            // and not the rest of the row.
            return rank.Text.color;
        }
        set
        {
            rank.Text.color = value;
        }
    }

    public override string UserName
    {
        get
        {
            return userName.text;
        }
        set
        {
            userName.text = value;
        }
    }

    public override Color UserNameColor
    {
        get
        {
            return userName.color;
        }
        set
        {
            userName.color = value;
        }
    }

    public override uint Scores
    {
        get
        {
            return (uint)scores.Value;
        }
        set
        {
            scores.Value = (int)value;
        }
    }

    public override Color ScoresColor
    {
        get
        {
            return scores.Text.color;
        }
        set
        {
            scores.Text.color = value;
        }
    }

    public override Sprite Badge
    {
        get
        {
            return badge.sprite;
        }
        set
        {
            badge.sprite = value;
        }
    }

    public override Color BadgeColor
    {
        get
        {
            return badge.color;
        }
        set
        {
            badge.color = value;
        }
    }
}
