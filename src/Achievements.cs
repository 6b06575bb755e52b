/*
 * Serializable achievement definitions. Each Achievement holds a type, an id and an unlock
 * condition that defaults to 1, and the Achievements asset stores an array of them that
 * DefaultAchievementInfoReceiver loads from Resources.
 */
using System;
using UnityEngine;
using CustomAttributes;

[Serializable]
public class Achievement : IAchievement<AchievementType>
{
    [SerializeField] private AchievementType type;
    [SerializeField] private int id;

    public AchievementType Type => type;
    public float UnlockCondition => unlockCondition;
    public int Id => id;
    [SerializeField] private float unlockCondition = 1.0f;

    public Achievement(AchievementType type, float unlockCondition, int id)
    {
        this.type = type;
        this.unlockCondition = unlockCondition;
        this.id = id;
    }
}

[CreateAssetMenu(fileName = "Achievements", menuName = "ScriptableObjects/Achievements")]
public class Achievements : ScriptableObject
{
    [SerializeField]
    [Expand(false, false, new string[] { "type", "id", "unlockCondition" })]
    private Achievement[] achievements;

    /// <summary>
    /// Returns the serialized array itself, not a copy.
    /// </summary>
    public Achievement[] AchievementsInfo => achievements;
}
