/*
 * Fills one ranking row in the same way as RankLine, but with a legacy UI Text for the user name.
 * It maps each RankLineBase property onto one serialized component, so either prefab can fill the
 * same row interface.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankLineSimple : RankLineBase
{
    /// <summary>
    /// These must be assigned in the Inspector; no accessor checks them for null before using them.
    /// </summary>
    [SerializeField] private IntTextWrapperComponent rank = null;
    [SerializeField] private Text userName = null;
    [SerializeField] private IntTextWrapperComponent scores = null;
    [SerializeField] private Image badge = null;
    
    public override uint Rank
    {
        get
        {
            // The casts keep the bits rather than clamping, so for example -1 in the wrapper reads
            // back as 4294967295.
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
            // The score color goes onto the wrapper's Text, not onto the wrapper component itself.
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
