/*
 * When applied, hands the announcer manager a randomly chosen configured announcement; the value
 * is ignored.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "RandomLocalizedAnnouncerAction", menuName = "ScriptableObjects/GameActions/Announcer/RandomLocalizedAnnouncerAction")]
public sealed class RandomLocalizedAnnouncerAction : BaseGameAction
{
    [SerializeField]
    private AnnouncementInfo[] announcementsInfo = null;

    private AnnouncementInfo Info
    {
        get
        {
            // The integer Random.Range excludes its upper bound, so any index from 0 to Length − 1
            // can be picked; an empty array yields a newly built fallback entry.
            return announcementsInfo.Length > 0 ? 
                announcementsInfo[UnityEngine.Random.Range(0, announcementsInfo.Length)] :
                new AnnouncementInfo(false, "", null);
        }
    }

    public override void Apply(float value)
    {
        SceneSingletonBehaviour<AnnouncerManager>.Instance.Add(Info);
    }
}
