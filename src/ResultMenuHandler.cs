/*
 * Builds and plays the end-of-game results screen as one DOTween sequence. On activation each stat
 * line is placed above its rest spot and then slides into place, one element after another. Each
 * line's score is then added to the displayed total with a count-up tween. After all lines have
 * run, the high-score and badge rows slide up from below when the saved records are beaten. A
 * separate looping tween pulses the high-score highlight, and the music is chosen from the two
 * record checks. The first button press while the sequence is playing only completes the sequence,
 * and the second press acts.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class ResultMenuHandler : MenuHandler
{
    /// <summary>
    /// The header is required by every animation helper; value1 and value2 are null-checked only in
    /// the three-argument LinePositionAnimation.
    /// </summary>
    [Serializable]
    struct Line
    {
        public RectTransform header;
        public IntTextWrapperComponent value1;
        public IntTextWrapperComponent value2;
    }

    [Serializable]
    struct TimeLine
    {
        public RectTransform header;
        public TimeTextWrapperComponent value1;
        public IntTextWrapperComponent value2;
    }

    [Serializable]
    struct FavoriteWeaponLine
    {
        public RectTransform header;
        public TMPro.TextMeshProUGUI value1;
        public IntTextWrapperComponent value2;
    }

    [Serializable]
    struct TotalScoreLine
    {
        public RectTransform header;
        public IntTextWrapperComponent value2;
    }

    /// <summary>
    /// highSelector is the element that always moves; header and value2 are optional in
    /// InitHighScoreAndBadge.
    /// </summary>
    [Serializable]
    struct HighLine
    {
        public RectTransform highSelector;
        public RectTransform header;
        public IntTextWrapperComponent value2;
    }

    [Header("Lines Settings")]
    [SerializeField] private Line waves;
    [SerializeField] private Line level;
    [SerializeField] private Line votes;
    [SerializeField] private TimeLine time;
    [SerializeField] private Line accuracy;
    [SerializeField] private Line damage;
    [SerializeField] private FavoriteWeaponLine favorite;
    [SerializeField] private TotalScoreLine score;
    [SerializeField] private Line header;
    [SerializeField] private Line background;
    [SerializeField] private HighLine highScore;
    [SerializeField] private HighLine badgeIcon;

    [Header("Audio Settings")]
    [SerializeField] private AudioClip scoreAnimationAudioClip;
    [SerializeField] private AudioClip levelFinishedAudioClip;
    [SerializeField] private AudioClip levelFinishedBadgeAudioClip;
    [SerializeField] private AudioClip levelFailedAudioClip;

    /// <summary>
    /// Seconds for each element to slide into place. Elements are appended one after another, so a
    /// full line with header and two values takes 0.225 s.
    /// </summary>
    const float duration = 0.075f;
    /// <summary>
    /// Seconds for each count-up of the total score, and for the pause that replaces a count-up
    /// when a line adds nothing.
    /// </summary>
    const float durationScore = 0.5f;

    /// <summary>
    /// Reference y for the slide start: an element starts height minus its world y above its rest
    /// spot.
    /// </summary>
    const float height = 1200;
    /// <summary>
    /// Anchored y where the high-score and badge rows wait, below their rest spot, until their
    /// animation runs.
    /// </summary>
    const float badgeHeight = -650;

    Sequence sequence = null;

    public void OnRestart()
    {
        // A press during the animation only fast-forwards it; a later press starts a new round.
        if (!TrySkipAnimation())
            SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState = GameState.Prepare;
    }

    public void OnMainMenu()
    {
        if (!TrySkipAnimation())
            ShowMenu(MenuType.Main, CloseOptions.CloseAll);
    }

    public void OnMenuActivated()
    {
        // The finished state is set before the sequence is built, so it holds even if the player
        // skips the animation at once.
        SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState = GameState.Finished;
        sequence = DOTween.Sequence();

        int score = 0;

        // The total is reset to zero because every ScoreValueAnimation tween is relative and adds
        // its delta to whatever value is shown.
        this.score.value2.Value = 0;

        InitHighScoreAndBadge(highScore);
        InitHighScoreAndBadge(badgeIcon);

        LinePositionAnimation(sequence, background);
        LinePositionAnimation(sequence, header);
        ScoreLinePositionAnimation(sequence, this.score);

        score = SceneSingletonBehaviour<GameStatisticManager>.Instance.FavoriteWeaponScore;
        FavoriteWeaponLinePositionAnimation(sequence, favorite, GameStatisticTools.WeaponTypeToLocalizedString(SceneSingletonBehaviour<GameStatisticManager>.Instance.FavoriteWeapon), score);
        // Each line is followed by its own count-up, so the total grows line by line in the order
        // the lines are built here.
        ScoreValueAnimation(sequence, this.score, score);

        score = SceneSingletonBehaviour<GameStatisticManager>.Instance.WavesScore;
        LinePositionAnimation(sequence, waves, SceneSingletonBehaviour<ZombiesWavesManager>.Instance.ClampedPassedWavesCount, score);
        ScoreValueAnimation(sequence, this.score, score);

        score = SceneSingletonBehaviour<GameStatisticManager>.Instance.LevelScore;
        LinePositionAnimation(sequence, level, SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.Level, score);
        ScoreValueAnimation(sequence, this.score, score);

        score = SceneSingletonBehaviour<GameStatisticManager>.Instance.GameTimeScore;
        TimeLinePositionAnimation(sequence, time, SceneSingletonBehaviour<GameStatisticManager>.Instance.GameTime, score);
        // The time line uses its own helper, which counts up both of its columns and then joins
        // the total count-up to them.
        TimeScoreValueAnimation(sequence, time, score);

        score = SceneSingletonBehaviour<GameStatisticManager>.Instance.AccuracyScore;
        // The accuracy fraction is shown as a whole percent, rounded down: 0.876 becomes 87.
        LinePositionAnimation(sequence, accuracy, Mathf.FloorToInt(SceneSingletonBehaviour<GameStatisticManager>.Instance.Accuracy * 100), score);
        ScoreValueAnimation(sequence, this.score, score);

        score = SceneSingletonBehaviour<GameStatisticManager>.Instance.XpScore;
        // The damage line always shows 0 in its first column and XpScore in its second.
        LinePositionAnimation(sequence, damage, 0, score);
        ScoreValueAnimation(sequence, this.score, score);

        // This overwrites the summed count-up with the exact TotalScore, so the final figure does
        // not depend on the per-line tweens adding up to it.
        sequence.AppendCallback(() => this.score.value2.Value = SceneSingletonBehaviour<GameStatisticManager>.Instance.TotalScore);

        // The record counts only when it is strictly beaten; a missing saved value reads as 0. For
        // example, a saved 500 and a total of 500 give false.
        bool isHighScore = SaveTools.GetInt(SaveTools.HiscoreToPrefsKey(SceneSingletonBehaviour<GameManager>.Instance.CurrentGameMode), 0) < SceneSingletonBehaviour<GameStatisticManager>.Instance.TotalScore;

        if (isHighScore)
        {
            if (highScore.value2 != null)
                highScore.value2.Value = SceneSingletonBehaviour<GameStatisticManager>.Instance.TotalScore;
            HighScoreAndBadgeAnimation(highScore, duration);
            // The pulse runs in its own sequence outside the main one, so TrySkipAnimation neither
            // completes it nor stops it.
            var seq = DOTween.Sequence();
            seq.Append(DOTween.To(() => highScore.highSelector.GetComponent<CanvasGroup>().alpha, (x) => highScore.highSelector.GetComponent<CanvasGroup>().alpha = x, 0.5f, 0.5f));
            seq.Append(DOTween.To(() => highScore.highSelector.GetComponent<CanvasGroup>().alpha, (x) => highScore.highSelector.GetComponent<CanvasGroup>().alpha = x, 1f, 0.5f));
            // Each loop fades the alpha to 0.5 over 0.5 s and back to 1 over 0.5 s, for about one
            // second per loop.
            seq.SetLoops(int.MaxValue);
        }

        bool isHighWave = SaveTools.GetInt(SaveTools.WavesToPrefsKey(SceneSingletonBehaviour<GameManager>.Instance.CurrentGameMode), 0) < SceneSingletonBehaviour<ZombiesWavesManager>.Instance.ClampedPassedWavesCount;

        if (isHighWave)
        {
            HighScoreAndBadgeAnimation(badgeIcon, 0.5f);
            // waves.value1 already holds ClampedPassedWavesCount from the waves line set up above,
            // so this line must run after that one. For example, 5 waves gives badge index 4.
            badgeIcon.highSelector.GetComponent<BadgeIcon>().BadgeIndex = waves.value1.Value - 1;
        }


        sequence.AppendCallback(() => SceneSingletonBehaviour<GameManager>.Instance.TryGcCollet());

        SceneSingletonBehaviour<AudioManager>.Instance.StopAllMusic();
        // Both records give the badge clip, only a high score gives the finished clip, and every
        // other case, including a wave record without a high score, gives the failed clip.
        SceneSingletonBehaviour<AudioManager>.Instance.PlayMusic(0, isHighScore ? (isHighWave ? levelFinishedBadgeAudioClip : levelFinishedAudioClip) : levelFailedAudioClip, 0f, false);
    }

    public void OnMenuDeactivated()
    {
        SceneSingletonBehaviour<AudioManager>.Instance.StopMusic(0);
    }

    public bool TrySkipAnimation()
    {
        if (sequence != null && sequence.IsPlaying())
        {
            // Complete is called without its callbacks argument, so the sequence's appended
            // callbacks do not fire. For that reason the collection the sequence requests at its
            // end is requested here directly.
            sequence.Complete();

            SceneSingletonBehaviour<GameManager>.Instance.TryGcCollet();

            return true;
        }

        return false;
    }

    void ScoreValueAnimation(Sequence sequence, TotalScoreLine score, int deltaScore)
    {
        if (deltaScore != 0)
        {
            sequence.AppendCallback(PlayScoreAnimationClip);
            // SetRelative makes the end value the start value plus deltaScore. For example, a
            // total showing 120 with a delta of 30 counts up to 150 over 0.5 s.
            sequence.Append(DOTween.To(() => score.value2.Value, (x) => score.value2.Value = x, deltaScore, durationScore).SetRelative(true).SetEase(Ease.OutCubic));
        }
        else
            sequence.AppendInterval(durationScore);
    }

    void TimeScoreValueAnimation(Sequence sequence, TimeLine time, int deltaScore)
    {
        // The target is read now, after TimeLinePositionAnimation has set the value, so each
        // column counts up from 0 to the value it already shows.
        sequence.Append(DOTween.To(() => 0, (x) => time.value1.Value = x, time.value1.Value, duration));
        sequence.Join(DOTween.To(() => 0, (x) => time.value2.Value = x, time.value2.Value, duration));

        if (deltaScore != 0)
        {
            sequence.AppendCallback(PlayScoreAnimationClip);
            // score here is the field holding the total line. Join starts this count-up at the
            // position of the callback just appended, which comes after the two column count-ups.
            sequence.Join(DOTween.To(() => score.value2.Value, (x) => score.value2.Value = x, deltaScore, durationScore).SetRelative(true).SetEase(Ease.OutCubic));
        }
    }

    void InitHighScoreAndBadge(HighLine line)
    {
        // Each element is moved to the waiting spot below, so HighScoreAndBadgeAnimation can later
        // slide it up to zero.
        Vector2 pos = new Vector2(0, badgeHeight);

        if (line.value2 != null)
            line.value2.GetComponent<RectTransform>().anchoredPosition = pos;

        if (line.header != null)
            line.header.anchoredPosition = pos;

        line.highSelector.anchoredPosition = pos;
    }

    void HighScoreAndBadgeAnimation(HighLine line, float duration)
    {
        RectTransform value2 = null;

        if (line.value2 != null)
            value2 = line.value2.GetComponent<RectTransform>();

        // These tweens go into the sequence field and run after every tween appended before them;
        // the selector, header and value2 then arrive one after another.
        sequence.Append(line.highSelector.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
        sequence.Append(line.header.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
        if (value2 != null)
            sequence.Append(value2.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
    }

    void LinePositionAnimation(Sequence sequence, Line line, int value1, int value2)
    {
        // The offset is computed from the header's world y before the header is moved. For
        // example, a header at world y 400 starts 800 above its rest spot.
        Vector2 pos = new Vector2(0, height - line.header.position.y);
        line.header.anchoredPosition = pos;
        sequence.Append(line.header.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));

        if (line.value1 != null)
        {
            // The values are written at once; only the positions are animated.
            line.value1.Value = value1;
            RectTransform value1transform = line.value1.GetComponent<RectTransform>();
            value1transform.anchoredPosition = pos;
            sequence.Append(value1transform.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
        }

        if (line.value2 != null)
        {
            line.value2.Value = value2;
            RectTransform value2transform = line.value2.GetComponent<RectTransform>();
            value2transform.anchoredPosition = pos;
            sequence.Append(value2transform.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
        }
    }

    void LinePositionAnimation(Sequence sequence, Line line)
    {
        // The background and title lines have only a header, so only the header slides in.
        Vector2 pos = new Vector2(0, height - line.header.position.y);
        line.header.anchoredPosition = pos;
        sequence.Append(line.header.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
    }

    void TimeLinePositionAnimation(Sequence sequence, TimeLine line, int value1, int value2)
    {
        // Unlike the Line overload, both values are required here and are read without a null
        // check.
        RectTransform rt1 = line.value1.GetComponent<RectTransform>();
        RectTransform rt2 = line.value2.GetComponent<RectTransform>();

        Vector2 pos = new Vector2(0, height - line.header.position.y);
        line.header.anchoredPosition = pos;
        rt1.anchoredPosition = pos;
        rt2.anchoredPosition = pos;
        line.value1.Value = value1;
        line.value2.Value = value2;

        sequence.Append(line.header.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
        sequence.Append(rt1.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
        sequence.Append(rt2.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
    }

    void ScoreLinePositionAnimation(Sequence sequence, TotalScoreLine line)
    {
        var rt2 = line.value2.GetComponent<RectTransform>();
        Vector2 pos = new Vector2(0, height - line.header.position.y);
        line.header.anchoredPosition = pos;
        rt2.anchoredPosition = pos;

        sequence.Append(line.header.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
        sequence.Append(rt2.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
    }

    void FavoriteWeaponLinePositionAnimation(Sequence sequence, FavoriteWeaponLine line, string value1, int value2)
    {
        RectTransform rt1 = line.value1.GetComponent<RectTransform>();
        RectTransform rt2 = line.value2.GetComponent<RectTransform>();

        // The weapon name is plain text, so it is set directly and never counted up.
        Vector2 pos = new Vector2(0, height - line.header.position.y);
        line.header.anchoredPosition = pos;
        rt1.anchoredPosition = pos;
        rt2.anchoredPosition = pos;
        line.value1.text = value1;
        line.value2.Value = value2;

        sequence.Append(line.header.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
        sequence.Append(rt1.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
        sequence.Append(rt2.DOAnchorPos(Vector2.zero, duration).SetEase(OutElasticMenu));
    }

    void PlayScoreAnimationClip()
    {
        // The clip length and durationScore are passed to InvokeTools; durationScore is the same
        // 0.5 s that the total's count-up lasts.
        InvokeTools.InvokeRepeatingWithDuration(this, () => SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(scoreAnimationAudioClip),
            null, 0f, scoreAnimationAudioClip.length, durationScore);
    }

    /// <summary>
    /// The signature matches DOTween's custom ease delegate. Overshoot and period are ignored, and
    /// the curve is mapped from 0 to 1 over the given duration.
    /// </summary>
    static float OutElasticMenu(float time, float duration, float overshootOrAmplitude, float period)
    {
        return EaseTools.OutElasticMenu(time, 0f, 1f, duration);
    }
}
