/*
 * Pauses the game through the pause menu while Tilt Five players are missing, and reports for each
 * monitored player slot whether the glasses, the wand or nothing is missing. Update polls
 * TiltFivePlayerMonitor every frame, refreshes the slot indicators and the caption, and shows the
 * resume and back buttons only once no player is missing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// If any player is disconnected, this menu is displayed.
/// <para>
/// Inherits from <see cref="PauseMenuHandler"/>.
/// </para>
/// </summary>
public class PlayerDisconnectedMenuHandler : PauseMenuHandler
{
    [SerializeField]
    private TextMeshProUGUI caption;
    [SerializeField]
    private TextMeshProUGUI[] playerStatusIndicators = new TextMeshProUGUI[4];
    [SerializeField]
    private Button resumeButton;
    [SerializeField]
    private Button mainMenuButton;
    [SerializeField]
    private Button backButton;
    [SerializeField]
    private GameObject indicatorRoot;

    /// <summary>
    /// Singular or plural is chosen from the counts in Update.
    /// </summary>
    private readonly string CAPTION_WAITING_SINGULAR = $"Waiting for missing player{Environment.NewLine}to reconnect...";
    private readonly string CAPTION_WAITING_PLURAL = $"Waiting for missing players{Environment.NewLine}to reconnect...";
    private readonly string CAPTION_READY_SINGULAR = $"Player reconnected!{Environment.NewLine}Resume game?";
    private readonly string CAPTION_READY_PLURAL = $"All players connected!{Environment.NewLine}Resume game?";
    private readonly string INDICATOR_MISSING_GLASSES = $"Missing{Environment.NewLine}Glasses";
    private readonly string INDICATOR_MISSING_WAND = $"Missing{Environment.NewLine}Wand";
    private readonly string INDICATOR_READY = $"Ready";

    private TiltFivePlayerMonitor tiltFivePlayerMonitor;
    /// <summary>
    /// The previous frame's all-connected result, used to act only on the change to connected.
    /// </summary>
    private bool previousConnectionState;

    /// <inheritdoc />
    public void OnMenuActivated()
    {
        // The base call pauses the game and audio; the buttons then stay hidden until Update sees
        // every player connected, and Main Menu gets focus.
        base.OnMenuActivated();
        this.previousConnectionState = false;
        this.indicatorRoot.SetActive(true);
        this.resumeButton.interactable = false;
        this.resumeButton.gameObject.SetActive(false);
        this.backButton.interactable = false;
        this.backButton.gameObject.SetActive(false);
        EventSystem.current.SetSelectedGameObject(this.mainMenuButton.gameObject);
    }

    /// <summary>
    /// Slot i maps to TiltFive.PlayerIndex i + 1 and to playerStatusIndicators[i]; unmonitored
    /// slots have their parent hidden and are left unchanged. A non-None entry marks a missing
    /// player: if its glasses are connected only the wand is missing, otherwise the glasses are.
    /// </summary>
    private void SetStatusIndicators(out int missingPlayerCount)
    {
        var missingPlayers = this.tiltFivePlayerMonitor.GetMissingPlayers();

        missingPlayerCount = 0;
        for (int i = 0; i < missingPlayers.Length; i++)
        {
            var indicator = this.playerStatusIndicators[i];
            indicator.transform.parent.gameObject.SetActive(this.tiltFivePlayerMonitor.IsPlayerMonitored((TiltFive.PlayerIndex)(i + 1)));
            if (this.tiltFivePlayerMonitor.IsPlayerMonitored((TiltFive.PlayerIndex)(i + 1)))
            {
                if (missingPlayers[i] != TiltFive.PlayerIndex.None)
                {
                    missingPlayerCount++;
                    indicator.color = Color.red;
                    indicator.text = TiltFive.Player.IsConnected(missingPlayers[i])
                        ? this.INDICATOR_MISSING_WAND
                        : this.INDICATOR_MISSING_GLASSES;
                }
                else
                {
                    indicator.color = Color.white;
                    indicator.text = this.INDICATOR_READY;
                }
            }
        }
    }

    private void Update()
    {
        if (this.tiltFivePlayerMonitor == null)
        {
            this.tiltFivePlayerMonitor = SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance;
        }

        bool areAllPlayersConnected;
        this.SetStatusIndicators(out int missingPlayerCount);

        // One missing player out of two gives the singular waiting caption; none missing with two
        // monitored gives the plural ready caption.
        areAllPlayersConnected = missingPlayerCount < 1;
        this.indicatorRoot.SetActive(!areAllPlayersConnected);
        this.resumeButton.interactable = areAllPlayersConnected;
        this.resumeButton.gameObject.SetActive(areAllPlayersConnected);
        this.backButton.interactable = areAllPlayersConnected;
        this.backButton.gameObject.SetActive(areAllPlayersConnected);
        if (areAllPlayersConnected)
        {
            this.caption.text = this.tiltFivePlayerMonitor.GetMonitoredPlayerCount() > 1
                ? this.CAPTION_READY_PLURAL
                : this.CAPTION_READY_SINGULAR;
        }
        else
        {
            this.caption.text = missingPlayerCount > 1
                ? this.CAPTION_WAITING_PLURAL
                : this.CAPTION_WAITING_SINGULAR;
        }

        // Resume gets focus only on the frame the state turns to connected, so later frames don't
        // override the player's selection.
        if (areAllPlayersConnected && this.previousConnectionState != areAllPlayersConnected)
        {
            EventSystem.current.SetSelectedGameObject(this.resumeButton.gameObject);
        }

        this.previousConnectionState = areAllPlayersConnected;
    }
}
