/*
 * Game action run at every wave that may start a hex color wave and queue a wave announcement once
 * enough waves have passed. It always schedules the timer HUD.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PrepareEveryWaveActon", menuName = "ScriptableObjects/GameActions/EveryWave/PrepareEveryWaveActon")]
public sealed class PrepareEveryWaveActon : BaseGameAction
{
    [Header("Prepare color wave config")]
    [SerializeField] private Vector2 position;
    [SerializeField] private Color color;
    [SerializeField] private bool random;
    [SerializeField] private HexColorWaveConfig config;
    [SerializeField] private int firstWaveToCreateColorWave;

    [Header("Announcer settings")]
    [SerializeField] private AnnouncementInfo[] announcementsInfo;
    [SerializeField] private int firstWaveToStartAnnouncer;

    public override void Apply(float value)
    {
        // The two thresholds are checked separately, so the color wave and the announcement can
        // start at different waves.
        if (ZombiesWavesManager.Instance.PassedWavesCount >= firstWaveToCreateColorWave)
        {
            HexManager.Instance.CreateColorWave(position, color, random, ref config);
        }
        if (ZombiesWavesManager.Instance.PassedWavesCount >= firstWaveToStartAnnouncer)
        {
            AnnouncementInfo info = Info;
            string text = info.Text;
            // Past MaxWavesCount, the number in the text becomes "+". For example, with "Wave {0}"
            // and 3 passed waves the text is "Wave 3", and beyond the maximum it is "Wave +".
            bool isInfinity = ZombiesWavesManager.Instance.PassedWavesCount > ZombiesWavesManager.Instance.MaxWavesCount;
            text = string.Format(text, isInfinity ? "+" : ZombiesWavesManager.Instance.PassedWavesCount.ToString());
            AnnouncerManager.Instance.Add(new AnnouncementInfo(false, text, info.AudioClips));
        }
        // Runs whatever the thresholds. The delay is the auto wave cooldown minus the HUD's lead
        // time; for example, 30 - 5 gives 25.
        HudManager.Instance.SheduleTimerHud(ZombiesWavesManager.Instance.GetAutoWaveCooldown() - HudManager.Instance.TimeLeftToStartTimer);
    }

    private AnnouncementInfo Info
    {
        get
        {
            // Picks an announcement at random; an empty array yields empty text with no clips.
            return announcementsInfo.Length > 0 ? announcementsInfo[Random.Range(0, announcementsInfo.Length)] : new AnnouncementInfo(false, "", null);
        }
    }
}
