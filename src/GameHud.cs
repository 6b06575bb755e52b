/*
 * Drives an in-game heads-up display by copying game state into UI text and images each frame.
 * Awake creates one observed value for each displayed quantity and hooks handlers that rewrite the
 * matching TextMeshPro label or Image fill when that value changes. Reset and Update depend on
 * those values, so Awake must run first. On frames with nonzero scaled delta time, Update pulls
 * score, level, time, money and per-hero stats from the game's singleton managers. Heroes reach
 * HUD slots through hudMappings, which SetPrimaryObservedPlayer fills so that the primary player's
 * hero lands in slot 0.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using TiltFive;
using UnityEngine;
using UnityEngine.UI;

public class GameHud : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private float damageDuration = 2f;
    /// <summary>
    /// Alpha given to a hero's dimmable labels and images while that hero is not active; one third
    /// by default.
    /// </summary>
    [SerializeField, Range(0, 1)] private float dimmedAlphaValue = 1f / 3f;
    
    [Header("Weapon icons")]
    [SerializeField] private WeaponIcons weaponIcons;
    
    [Header("Top left")]
    [SerializeField] private TextMeshProUGUI hiscore;
    [SerializeField] private TextMeshProUGUI score;
    [SerializeField] private TextMeshProUGUI level;
    [SerializeField] private Image levelProgress;
    
    [Header("Top right")]
    [SerializeField] private TextMeshProUGUI bestTime;
    [SerializeField] private TextMeshProUGUI time;
    
    [Header("Td")]
    [SerializeField] private TextMeshProUGUI money;
    
    [Header("Hero")]
    [SerializeField] private HeroHud[] heroesHud;
    [SerializeField] private Material noZTestMaterial;
    
    public PlayerIndex primaryObservedPlayer;

    /// <summary>
    /// Maps a zero-based hero player index to the heroesHud slot that shows it; Update skips heroes
    /// with no entry.
    /// </summary>
    private Dictionary<int, int> hudMappings = new Dictionary<int, int>();
    /// <summary>
    /// Scratch set of the non-primary slot indices, kept sorted so they are handed out in ascending
    /// order.
    /// </summary>
    private SortedSet<int> mappedHeroes = new SortedSet<int>();
    
    private ObservedValue<int> observedHiscore;
    private ObservedValue<int> observedScore;
    private ObservedValue<float> observedScoreProgress;
    private ObservedValue<int> observedLevel;
    private ObservedValue<int> observedBestTime;
    private ObservedValue<int> observedTime;
    private ObservedValue<int> observedMoney;
    private ObservedHero[] observedHeroes;

    public void Reset()
    {
        // Stored bests are read per game mode, so each mode shows its own record, or 0 when
        // nothing is saved.
        observedHiscore.Value = SaveTools.GetInt(SaveTools.BestXpToPrefsKey(GameManager.Instance.CurrentGameMode), 0);
        observedBestTime.Value = SaveTools.GetInt(SaveTools.BestTimeToPrefsKey(GameManager.Instance.CurrentGameMode), 0);
        observedScore.Value = 0;
        observedScoreProgress.Value = 0f;
        observedLevel.Value = 0;
        observedTime.Value = 0;
        observedMoney.Value = 0;
        
        // Tweens are killed after the progress values are zeroed, which also stops any trail that
        // the drop to 0 may have started; a killed tween does not run its OnComplete, so the
        // second loop hides the delta bars itself.
        for (int i = 0; i < observedHeroes.Length; ++i)
        {
            observedHeroes[i].healthProgress.Value = 0f;
            observedHeroes[i].armorProgress.Value = 0f;
            observedHeroes[i].ammoProgress.Value = 0f;
            observedHeroes[i].weapon.Value = WeaponType.None;
            
            if (observedHeroes[i].healthDamageTweener != null && !observedHeroes[i].healthDamageTweener.IsComplete())
            {
                observedHeroes[i].healthDamageTweener.Kill();
                observedHeroes[i].healthDamageTweener = null;
            }
            
            if (observedHeroes[i].armorDamageTweener != null && !observedHeroes[i].armorDamageTweener.IsComplete())
            {
                observedHeroes[i].armorDamageTweener.Kill();
                observedHeroes[i].armorDamageTweener = null;
            }
        }

        for (int i = 0; i < heroesHud.Length; ++i)
        {
            // Delta bars are left full and hidden; the damage handlers copy the main fill into
            // them before showing them again.
            heroesHud[i].healthDeltaProgress.fillAmount = 1f;
            heroesHud[i].healthDeltaProgress.gameObject.SetActive(false);
            heroesHud[i].armorDeltaProgress.fillAmount = 1f;
            heroesHud[i].armorDeltaProgress.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Puts the given player's hero in HUD slot 0 and gives the remaining slots to the other heroes
    /// in ascending index order. With four slots and a player whose enum value is 2,
    /// primaryHudIndex is 1 and mappedHeroes becomes {0, 2, 3}. The mappings then come out as 1→0,
    /// 0→1, 2→2 and 3→3.
    /// </summary>
    public void SetPrimaryObservedPlayer(PlayerIndex playerIndex)
    {
        primaryObservedPlayer = playerIndex;
        
        // PlayerIndex enum values are one higher than the zero-based hero indices used as mapping
        // keys, which the labels in Update also assume.
        int primaryHudIndex = (int)primaryObservedPlayer - 1;
        hudMappings[primaryHudIndex] = 0;

        mappedHeroes.Clear();
        
        for (int i = 0; i < heroesHud.Length; ++i)
        {
            if (i != primaryHudIndex)
            {
                mappedHeroes.Add(i);
            }
        }

        using (var heroesEnumerator = mappedHeroes.GetEnumerator())
        {
            // The first MoveNext positions the enumerator on the smallest remaining index. Each
            // loop pass then consumes one entry, so the heroesHud.Length - 1 passes match the
            // set's size when the primary slot lies within range.
            heroesEnumerator.MoveNext();
            
            for (int i = 1; i < heroesHud.Length; ++i)
            {
                hudMappings[heroesEnumerator.Current] = i;
                heroesEnumerator.MoveNext();
            }
        }
    }

    private void Awake()
    {
        observedHeroes = new ObservedHero[heroesHud.Length];

        // These starting values differ from the zeros that Reset assigns to the numeric fields.
        observedHiscore = new ObservedValue<int>(-1);
        observedScore = new ObservedValue<int>(-1);
        observedScoreProgress = new ObservedValue<float>(-1f);
        observedLevel = new ObservedValue<int>(-1);
        observedBestTime = new ObservedValue<int>(-1);
        observedTime = new ObservedValue<int>(-1);
        observedMoney = new ObservedValue<int>(-1);
        
        for (int i = 0; i < observedHeroes.Length; ++i)
        {
            observedHeroes[i] = new ObservedHero();
            observedHeroes[i].healthProgress = new ObservedValue<float>(-1f);
            observedHeroes[i].armorProgress = new ObservedValue<float>(-1f);
            observedHeroes[i].ammoProgress = new ObservedValue<float>(-1f);
            observedHeroes[i].weapon = new ObservedValue<WeaponType>(WeaponType.None);
            observedHeroes[i].healthDamageTweener = null;
            observedHeroes[i].armorDamageTweener = null;
            observedHeroes[i].playerLabel = new ObservedValue<string>("");
            observedHeroes[i].isEnabled = new ObservedValue<bool>(true);
        }
        
        observedHiscore.OnChanged += delegate
        {
            // Invariant culture with "#,0" groups thousands with commas whatever the device
            // locale, so 1234567 shows as "1,234,567".
            hiscore.text = observedHiscore.Value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        };
        observedScore.OnChanged += delegate
        {
            score.text = observedScore.Value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        };
        observedScoreProgress.OnChanged += delegate
        {
            levelProgress.fillAmount = observedScoreProgress.Value;
        };
        observedLevel.OnChanged += delegate
        {
            level.text = observedLevel.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        };
        observedBestTime.OnChanged += delegate
        {
            // Only the hours, minutes and seconds components are shown, so 3725 seconds reads
            // 01:02:05 and whole days are dropped from longer spans.
            TimeSpan t = TimeSpan.FromSeconds(observedBestTime.Value);
            bestTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
        };
        observedTime.OnChanged += delegate
        {
            TimeSpan t = TimeSpan.FromSeconds(observedTime.Value);
            time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
        };
        // The money handler is attached only when a money label is assigned.
        if (money != null)
        {
            observedMoney.OnChanged += delegate
            {
                money.text = $"${observedMoney.Value}";
                // The text is green only when money strictly exceeds the turret price; with no
                // TdManager instance the lifted comparison is false and the text turns red.
                money.color = observedMoney.Value > TdManager.Instance?.TurretPrice ? Color.green : new Color(1f, 0.25f, 0.25f);
            };
        }
        
        
        for (int i = 0; i < observedHeroes.Length; ++i)
        {
            // The hero and hud locals are declared inside the loop, so each delegate captures its
            // own slot rather than the last one.
            ObservedHero observedHero = observedHeroes[i];
            HeroHud hud = heroesHud[i];
            
            observedHero.healthProgress.OnChanged += delegate
            {
                // A drop below the current fill starts a trailing bar. For example, health going
                // from 0.8 to 0.5 shows the delta bar at 0.8 easing down to 0.5 over
                // damageDuration while the main bar jumps straight to 0.5. A rise only updates the
                // main bar.
                if (observedHero.healthProgress.Value < hud.healthProgress.fillAmount)
                {
                    // An unfinished earlier trail is killed so that two tweens never drive the
                    // same delta image; the new trail starts from the current main fill, not from
                    // where the old one stopped.
                    if (observedHero.healthDamageTweener != null && !observedHero.healthDamageTweener.IsComplete())
                    {
                        observedHero.healthDamageTweener.Kill();
                    }

                    hud.healthDeltaProgress.gameObject.SetActive(true);
                    // This must read the main fill before the main bar is overwritten below, or
                    // the trail would start at the new value and show nothing.
                    hud.healthDeltaProgress.fillAmount = hud.healthProgress.fillAmount;
                    observedHero.healthDamageTweener = DOTween.To(
                        () => hud.healthDeltaProgress.fillAmount,
                        x => hud.healthDeltaProgress.fillAmount = x,
                        observedHero.healthProgress.Value,
                        damageDuration).OnComplete(delegate
                    {
                        hud.healthDeltaProgress.gameObject.SetActive(false);
                    });
                }
                hud.healthProgress.fillAmount = observedHero.healthProgress.Value;
            };

            observedHero.armorProgress.OnChanged += delegate
            {
                // Armor follows the same trailing-bar scheme as health.
                if (observedHero.armorProgress.Value < hud.armorProgress.fillAmount)
                {
                    if (observedHero.armorDamageTweener != null && !observedHero.armorDamageTweener.IsComplete())
                    {
                        observedHero.armorDamageTweener.Kill();
                    }

                    hud.armorDeltaProgress.gameObject.SetActive(true);
                    hud.armorDeltaProgress.fillAmount = hud.armorProgress.fillAmount;
                    observedHero.armorDamageTweener = DOTween.To(
                        () => hud.armorDeltaProgress.fillAmount,
                        x => hud.armorDeltaProgress.fillAmount = x,
                        observedHero.armorProgress.Value,
                        damageDuration).OnComplete(delegate
                    {
                        hud.armorDeltaProgress.gameObject.SetActive(false);
                    });
                }
                hud.armorProgress.fillAmount = observedHero.armorProgress.Value;
            };

            // The ammo, weapon icon and player label handlers are attached only when the slot has
            // those elements.
            if (hud.ammoProgress != null)
            {
                observedHero.ammoProgress.OnChanged += delegate { hud.ammoProgress.fillAmount = observedHero.ammoProgress.Value; };
            }

            if (hud.weaponIcon != null)
            {
                observedHero.weapon.OnChanged += delegate { hud.weaponIcon.sprite = weaponIcons.Get(observedHero.weapon.Value); };
            }

            if (hud.playerLabel != null)
            {
                observedHero.playerLabel.OnChanged += delegate { hud.playerLabel.text = observedHero.playerLabel.Value; };
            }
            
            // Dimming changes only alpha and keeps each image's color channels.
            observedHero.isEnabled.OnChanged += delegate
            {
                foreach (var label in hud.dimmableLabels)
                {
                    label.alpha = observedHero.isEnabled.Value ? 1f : dimmedAlphaValue;
                }
                
                foreach (var image in hud.dimmableImages)
                {
                    image.color = new Color(image.color.r, image.color.g, image.color.b, observedHero.isEnabled.Value ? 1f : dimmedAlphaValue);
                }
            };

            // Gives every Image and TextMeshPro label under this object the material.
            if (noZTestMaterial != null)
            {
                foreach (var image in GetComponentsInChildren<Image>())
                {
                    image.material = noZTestMaterial;
                }
                
                foreach (var label in GetComponentsInChildren<TextMeshProUGUI>())
                {
                    label.material = noZTestMaterial;
                }
            }
        }
    }

    private void Update()
    {
        // Scaled delta time is zero when Time.timeScale is 0, so a paused game leaves the HUD
        // frozen.
        if (Time.deltaTime != 0f)
        {
            observedScore.Value = GameStatisticManager.Instance.XpStateInfo.Xp;
            // Fraction of the current level filled, so 30 of 120 XP gives 0.25.
            observedScoreProgress.Value = (float)GameStatisticManager.Instance.XpStateInfo.CurrentLevelXp / GameStatisticManager.Instance.XpStateInfo.CurrentLevelMaxXp;
            observedLevel.Value = GameStatisticManager.Instance.XpStateInfo.Level;
            observedTime.Value = GameStatisticManager.Instance.GameTime;
            observedHiscore.SetIfGreater(GameStatisticManager.Instance.XpStateInfo.Xp);
            observedBestTime.SetIfGreater(GameStatisticManager.Instance.GameTime);
            if (TdManager.Instance != null)
            {
                observedMoney.Value = (int)TdManager.Instance.Money;
            }
            
            foreach (var heroController in HeroesManager.Instance.AllPlayerHeroes)
            {
                // Hero 0 reads "P1" and gets " (YOU)" added when the primary player's enum value
                // is 1.
                string heroLabel = primaryObservedPlayer == (PlayerIndex)(heroController.PlayerIndex + 1)
                    ? $"P{heroController.PlayerIndex + 1} (YOU)"
                    : $"P{heroController.PlayerIndex + 1}";
                
                // Heroes without a mapping, such as those seen before SetPrimaryObservedPlayer has
                // run, are not shown.
                if (hudMappings.ContainsKey(heroController.PlayerIndex))
                {
                    int hudMapping = hudMappings[heroController.PlayerIndex];
                    
                    // The length check stops mappings beyond the configured slots from indexing
                    // past observedHeroes.
                    if (heroController.isActiveAndEnabled && hudMapping < observedHeroes.Length)
                    {
                        observedHeroes[hudMapping].isEnabled.Value = true;
                        // Health and armor are shown as fractions of their maxima.
                        observedHeroes[hudMapping].healthProgress.Value = heroController.Health / heroController.MaxHp;
                        observedHeroes[hudMapping].armorProgress.Value = heroController.Armor / heroController.MaxArmor;
                    
                        var weapon = heroController.GetWeapon();
                    
                        if (weapon != null)
                        {
                            // While reloading, the bar shows reload progress; once that equals 1
                            // it shows the magazine fill, so 12 of 30 bullets gives 0.4.
                            observedHeroes[hudMapping].ammoProgress.Value = weapon.ReloadingProgress != 1f ? weapon.ReloadingProgress : weapon.MagazineBullets / (float)weapon.MagazineSize;
                            observedHeroes[hudMapping].weapon.Value = weapon.Type;
                        }

                        observedHeroes[hudMapping].playerLabel.Value = heroLabel;
                    }
                    else
                    {
                        // Inactive or disabled heroes keep their last values but are dimmed.
                        observedHeroes[hudMapping].isEnabled.Value = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Per-slot observed values, plus the running damage tweens so that a new hit can stop the
    /// previous trail.
    /// </summary>
    private class ObservedHero
    {
        public ObservedValue<float> healthProgress;
        public ObservedValue<float> armorProgress;
        public ObservedValue<float> ammoProgress;
        public ObservedValue<WeaponType> weapon;
        public Tweener healthDamageTweener;
        public Tweener armorDamageTweener;
        public ObservedValue<string> playerLabel;
        public ObservedValue<bool> isEnabled;
    }

    /// <summary>
    /// Inspector-assigned UI elements for one hero slot; ammo, weapon icon and player label may be
    /// left empty.
    /// </summary>
    [Serializable]
    private struct HeroHud
    {
        [SerializeField] public Image healthProgress;
        [SerializeField] public Image healthDeltaProgress;
        [SerializeField] public Image armorProgress;
        [SerializeField] public Image armorDeltaProgress;
        [SerializeField] public Image ammoProgress;
        [SerializeField] public Image weaponIcon;
        [SerializeField] public TextMeshProUGUI playerLabel;
        [SerializeField] public TextMeshProUGUI[] dimmableLabels;
        [SerializeField] public Image[] dimmableImages;
    }
}
