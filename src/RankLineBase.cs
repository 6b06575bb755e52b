/*
 * Defines the row contract: rank, name, score and badge, each with its own color. All are abstract
 * get/set properties on a MonoBehaviour.
 */
using UnityEngine;

public abstract class RankLineBase : MonoBehaviour
{     
    public abstract uint Rank { get; set; }
    public abstract Color RankColor { get; set; }
    public abstract string UserName { get; set; }
    public abstract Color UserNameColor { get; set; }
    public abstract uint Scores { get; set; }
    public abstract Color ScoresColor { get; set; }
    public abstract Sprite Badge { get; set; }
    public abstract Color BadgeColor { get; set; }
}
