/*
 * Shows a paged leaderboard for one game mode and one filter inside a ScrollRect, reusing a fixed
 * pool of rank rows that are refilled for each page. StartUpdateContent decides whether the mode,
 * filter or page has changed and, if so, starts CoUpdatedContent. That coroutine locks the GUI,
 * fetches the player's own rank (uploading a higher local highscore first), requests one page of
 * ranks, fills the rows and sets the scroll position. OnScrollvalueChanged turns reaching the top
 * or bottom edge into a request for the neighbouring page. updateContentCoroutine is the gate
 * shared by every entry point, so only one load runs at a time.
 */
#pragma warning disable 649

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <inheritdoc />
/// <summary>  
/// Монитор просмотра ранкинга игроков.  
/// </summary>
public sealed class LeaderboardsMenuHandler : MenuHandler
{
    /// <summary>
    /// Overall and MyScore both request global ranks; MyScore differs only by starting at the page
    /// that holds the player's own rank.
    /// </summary>
    private enum FilterType
    {
        Overall,
        Friends,
        MyScore
    }

    /// <summary>
    /// Unity's verticalNormalizedPosition is 1 at the top and 0 at the bottom; moving strictly past
    /// either threshold loads the previous or next page.
    /// </summary>
    private const float prevFramePosition = 0.99999f; // Переменная соотносится с верхней позицией скролла
    private const float nextFramePosition = 0.00001f; // Переменная соотносится с нижней позицией скролла

    [SerializeField]
    private RankLineBase evenRankLinePrefab;
    [SerializeField]
    private RankLineBase oddRankLinePrefab;
    [SerializeField]
    private BadgeIconSettings badges;
    [SerializeField]
    private GameObject loading;

    /// <summary>
    /// Also the number of row objects created in OnMenuActivated, so it is both the page size and
    /// the pool size.
    /// </summary>
    [SerializeField]
    private uint rankRequestLength = 50; //Можно регулировать количество запрашиваемых ранков

    private ScrollRect scrollRect;
    private RankLineBase[] rankLines;
    /// <summary>
    /// Counts the rows that fit in the viewport, truncated: a 500-unit viewport with 48-unit rows
    /// gives 10. The even-row prefab height is used for all rows.
    /// </summary>
    private int VisibleLines { get => (int)(this.scrollRect.viewport.rect.height / (((RectTransform)evenRankLinePrefab.transform).rect.height)); }
    /// <summary>
    /// Total reported by the last page request; it stops paging further down.
    /// </summary>
    private uint totalRanks;
    /// <summary>
    /// Cached per mode: it is cleared on a mode change or a forced update and refilled at the start
    /// of CoUpdatedContent.
    /// </summary>
    private IRank ownRank;

    /// <summary>
    /// Non-null while a load runs; StartUpdateContent ignores every call until it is cleared.
    /// </summary>
    private Coroutine updateContentCoroutine;
    private ModeType modeType;
    private FilterType filterType;
    /// <summary>
    /// Zero-based rank index of the first row on the current page; rank 1 is index 0.
    /// </summary>
    private uint rankIndexToRequest;
    /// <summary>
    /// Set true at the start of each load, then lowered by a null own-rank answer or by
    /// OnNetworkStateChanged; it gates both the highscore upload and the page request.
    /// </summary>
    private bool HasNetwork { get; set; }

    private CanvasGroup canvasGroup;
    private ChildNavigation[] childNavigations;

    /// <summary>
    /// A rankIndexToRequest of -1 means keep the current page; forceUpdate skips the network and
    /// sign-in checks and reloads even if nothing changed.
    /// </summary>
    private void StartUpdateContent(ModeType modeType, FilterType filterType, int rankIndexToRequest = -1, bool forceUpdate = false)
    {
        // A call arriving while a page loads is dropped, not queued.
        if (updateContentCoroutine != null)
        {
            return;
        }
        if (!forceUpdate)
        {
            if (!AutoSingletonBehaviour<NetworkServicesManager>.Instance.NetworkService.IsNetworkAvailable)
            {
                PopupTools.Show(PopupType.ErrorConnection);
                Clear();
                return;
            }
            if (!AutoSingletonBehaviour<NetworkServicesManager>.Instance.AccountService.IsSignedIn)
            {
                PopupTools.Show(PopupType.ErrorAccount);
                Clear();
                return;
            }
        }

        // Reloads only if the mode, the filter or the requested page differs from what is shown,
        // or when forced, so pressing the active tab does nothing.
        if (forceUpdate || this.modeType != modeType || this.filterType != filterType || (rankIndexToRequest >= 0 && rankIndexToRequest != this.rankIndexToRequest))
        {
            StopUpdateContent();

            var scrollPosition = prevFramePosition;
            // A new mode needs a new own rank, so the cached one is dropped and the coroutine
            // fetches it again.
            if (this.modeType != modeType || forceUpdate)
            {
                ownRank = null;
            }
            if ((this.modeType != modeType || this.filterType != filterType) || forceUpdate)
            {
                this.modeType = modeType;
                this.filterType = filterType;
                // Jumps to the page holding the own rank. With rank 137, page size 50 and 10
                // visible lines, the page starts at (136 / 50) * 50 = 100, the row offset is 36,
                // and the position is 0.99999 - 36 / 40 ≈ 0.1, near the bottom where that row
                // sits. If the own rank is not known yet, the coroutine does this after fetching
                // it.
                if (this.filterType == FilterType.MyScore && ownRank != null)
                {
                    this.rankIndexToRequest = (ownRank.Rank - 1) / rankRequestLength * rankRequestLength;
                    scrollPosition = prevFramePosition - (float)(ownRank.Rank - 1 - this.rankIndexToRequest) / ((int)rankRequestLength - VisibleLines);
                }
                else
                {
                    this.rankIndexToRequest = 0;
                    scrollPosition = prevFramePosition;
                }
            }
            else
            {
                // Paging within the same mode and filter: moving forward lands at the top of the
                // new page and moving back lands at the bottom, so the overlapping rows stay where
                // the user was looking.
                if (rankIndexToRequest >= 0)
                {
                    scrollPosition = rankIndexToRequest > this.rankIndexToRequest ? prevFramePosition : nextFramePosition;
                    this.rankIndexToRequest = (uint)rankIndexToRequest;
                }
            }

            updateContentCoroutine = StartCoroutine(CoUpdatedContent(scrollPosition));
        }
    }

    private void StopUpdateContent()
    {
        if (updateContentCoroutine != null)
        {
            StopCoroutine(updateContentCoroutine);
            updateContentCoroutine = null;
        }
    }

    private IEnumerator CoUpdatedContent(float newScrollPosition)
    {
        // GUI input and child navigation stay paused, with the loading indicator shown, until this
        // coroutine ends.
        SetActiveGui(false);

        HasNetwork = true;

        IAccount account = AutoSingletonBehaviour<NetworkServicesManager>.Instance.AccountService.Account;
        // The own rank is fetched only once per mode or forced update; later pages reuse the
        // cached value.
        if (ownRank == null)
        {
            AutoSingletonBehaviour<NetworkServicesManager>.Instance.RankingService.RequestOwnRank((int)modeType,
               delegate (IRank value)
               {
                   if (value == null || value.Rank == 0)
                   {
                       ownRank = new DefaultRank(account, 1, 0, null);
                       // No server rank: a placeholder at rank 1 with 0 points is used, so any
                       // local highscore is uploaded and the page is still requested; a null
                       // answer means no network or account.
                       HasNetwork = value != null;
                   }
                   else
                   {
                       // A server rank without a named account gets the local account attached,
                       // keeping its rank, score and data.
                       if (value.Account == null || string.IsNullOrEmpty(value.Account.Name))
                       {
                           ownRank = new DefaultRank(account, value.Rank, value.Scores, value.Data);
                       }
                       else
                       {
                           ownRank = value;
                       }
                   }
               });
            // Resumes only once the callback has stored an own rank, whether it runs at once or
            // later.
            yield return new WaitUntil(() => ownRank != null);

            var highscore = SaveTools.GetInt(SaveTools.HiscoreToPrefsKey(modeType));
            // A local highscore better than the server score is uploaded first, and the coroutine
            // waits for SendRank to report back whatever the result.
            if (highscore > ownRank.Scores && HasNetwork)
            {
                bool sendRankFinished = false;
                AutoSingletonBehaviour<NetworkServicesManager>.Instance.SendRank(modeType, highscore, SaveTools.GetInt(SaveTools.WavesToPrefsKey(modeType)), result => { sendRankFinished = true; });
                yield return new WaitUntil(() => sendRankFinished);
            }

            // Repeats the MyScore page math from StartUpdateContent, because the own rank was
            // still unknown there.
            if (filterType == FilterType.MyScore)
            {
                rankIndexToRequest = (ownRank.Rank - 1) / rankRequestLength * rankRequestLength;
                newScrollPosition = prevFramePosition - (float)(ownRank.Rank - 1 - rankIndexToRequest) / (int)(rankRequestLength - VisibleLines);
            }
        }

        bool requestRanksFinished = false;
        IEnumerable<IRank> ranks = null;
        // Without network no request is made, ranks stays null and every row is hidden below.
        if (HasNetwork)
        {
            // Only Friends asks for friend ranks; every other case, including the default, asks
            // for at most rankRequestLength global ranks starting at rankIndexToRequest.
            switch (filterType)
            {
                case FilterType.Overall:
                    {
                        AutoSingletonBehaviour<NetworkServicesManager>.Instance.RankingService.RequestGlobalRanks((int)modeType, rankIndexToRequest, rankRequestLength, (IEnumerable<IRank> requested, uint total) =>
                        {
                            ranks = requested;
                            totalRanks = total;
                            requestRanksFinished = true;
                        });
                    }
                    break;
                case FilterType.Friends:
                    {
                        AutoSingletonBehaviour<NetworkServicesManager>.Instance.RankingService.RequestFriendRanks((int)modeType, rankIndexToRequest, rankRequestLength, (IEnumerable<IRank> requested, uint total) =>
                        {
                            ranks = requested;
                            totalRanks = total;
                            requestRanksFinished = true;
                        });
                    }
                    break;
                case FilterType.MyScore:
                    {
                        AutoSingletonBehaviour<NetworkServicesManager>.Instance.RankingService.RequestGlobalRanks((int)modeType, rankIndexToRequest, rankRequestLength, (IEnumerable<IRank> requested, uint total) =>
                        {
                            ranks = requested;
                            totalRanks = total;
                            requestRanksFinished = true;
                        });
                    }
                    break;
                default: // NOTE: If somthing goes wrong, request some global ranks
                    {
                        AutoSingletonBehaviour<NetworkServicesManager>.Instance.RankingService.RequestGlobalRanks((int)modeType, rankIndexToRequest, rankRequestLength, (IEnumerable<IRank> requested, uint total) =>
                        {
                            ranks = requested;
                            totalRanks = total;
                            requestRanksFinished = true;
                        });
                    }
                    break;
            }

            yield return new WaitUntil(() => requestRanksFinished);
        }

        // i counts the filled rows, so the rows after the last returned rank can be hidden
        // afterwards.
        int i = 0;
        if (ranks != null)
        {
            foreach (IRank rank in ranks)
            {
                // The player's own row is drawn yellow in rank, name and score; rows without an
                // account are never highlighted.
                var isOwnRank = rank.Account != null && rank.Equals(ownRank);
                rankLines[i].gameObject.SetActive(true);
                rankLines[i].Rank = rank.Rank;
                rankLines[i].UserName = rank.Account != null ? rank.Account.Name : "";
                rankLines[i].Scores = rank.Scores;
                rankLines[i].RankColor = isOwnRank ? Color.yellow : Color.white;
                rankLines[i].UserNameColor = isOwnRank ? Color.yellow : Color.white;
                rankLines[i].ScoresColor = isOwnRank ? Color.yellow : Color.white;
                Sprite sprite = null;
                // Data is read as an integer badge id; a failed conversion or lookup is swallowed,
                // and the badge is simply made transparent.
                if (rank.Data != null)
                {
                    try
                    {
                        var iconId = System.Convert.ToInt32(rank.Data);
                        sprite = badges.GetIcon(iconId);
                    }
                    catch { }
                }
                if (sprite != null)
                {
                    rankLines[i].BadgeColor = Color.white;
                    rankLines[i].Badge = sprite;
                }
                else
                {
                    rankLines[i].BadgeColor = Color.clear;
                }
                i++;
            }
        }

        // Clears and deactivates the unused rows: 50 rows and a 12-entry friends page leave rows
        // 12 to 49 hidden.
        if (i < rankLines.Length)
        {
            for (int j = i; j < rankLines.Length; j++)
            {
                rankLines[j].RankColor = Color.clear;
                rankLines[j].UserNameColor = Color.clear;
                rankLines[j].ScoresColor = Color.clear;
                rankLines[j].BadgeColor = Color.clear;
                rankLines[j].gameObject.SetActive(false);
            }
        }

        // The layout is rebuilt first so that the normalized position applies to the content
        // height of the newly active rows.
        Canvas.ForceUpdateCanvases();
        // The clamp keeps the new position inside the two thresholds, so the jump itself does not
        // count as reaching an edge.
        scrollRect.verticalNormalizedPosition = Mathf.Clamp(newScrollPosition, nextFramePosition, prevFramePosition); // Замена определнной позиции скролла в управлении списком ранков.

        // A realtime wait, so it is not affected by Time.timeScale.
        yield return new WaitForSecondsRealtime(0.2f); // Отчет задержки после показа списка игроков и их рангов.
        // The gate is cleared before input is re-enabled, so the first new input can start a load.
        updateContentCoroutine = null;
        SetActiveGui(true);
    }

    /// <summary>
    /// With page size 50, 10 visible lines and a page starting at 100, reaching the top requests
    /// 100 - 50 + 10 = 60 and reaching the bottom requests 100 + 50 - 10 = 140, so 10 rows are
    /// shared with the old page. Top requests are floored at 0; bottom requests are capped at
    /// totalRanks - 1 and skipped once the page reaches totalRanks.
    /// </summary>
    private void OnScrollvalueChanged(Vector2 value)
    {
        if (value.y > prevFramePosition) // Изменение верхней позиции скролла
        {
            // Already on the first page, so there is nothing earlier to load.
            if (rankIndexToRequest > 0)
            {
                StartUpdateContent(modeType, filterType, Mathf.Max((int)rankIndexToRequest - (int)rankRequestLength + VisibleLines, 0));
            }
        }
        else if (value.y < nextFramePosition) // Изменения нижней позиции скролла
        {
            if (rankIndexToRequest + rankRequestLength < totalRanks)
            {
                StartUpdateContent(modeType, filterType, Mathf.Min((int)rankIndexToRequest + (int)rankRequestLength - VisibleLines, (int)totalRanks - 1));
            }
        }
    }

    /// <summary>
    /// Switches canvas input, every ChildNavigation and the loading indicator together; it is false
    /// while a page loads.
    /// </summary>
    private void SetActiveGui(bool active)
    {
        canvasGroup.interactable = active;
        canvasGroup.blocksRaycasts = active;
        if (active)
        {
            foreach (var childNavigation in childNavigations)
            {
                childNavigation.Resume();
            }
        }
        else
        {
            foreach (var childNavigation in childNavigations)
            {
                childNavigation.Pause();
            }
        }
        loading.SetActive(!active);
    }

    /// <summary>
    /// Hides every row; used when a load is refused for lack of network or sign-in.
    /// </summary>
    private void Clear()
    {
        for (int j = 0; j < rankLines.Length; j++)
        {
            rankLines[j].RankColor = Color.clear;
            rankLines[j].UserNameColor = Color.clear;
            rankLines[j].ScoresColor = Color.clear;
            rankLines[j].BadgeColor = Color.clear;
            rankLines[j].gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Raised by the network service while this menu is active; see HasNetwork.
    /// </summary>
    private void OnNetworkStateChanged(bool state)
    {
        HasNetwork = state;
    }

    /// <summary>
    /// On first activation scrollRect is still null, which marks the one-time build of the row
    /// pool: rankRequestLength rows, with even indices from the even prefab and odd indices from
    /// the odd prefab. Each activation then shows only as many blank rows as fit on screen, as a
    /// placeholder during the first load.
    /// </summary>
    public void OnMenuActivated()
    {
        if (scrollRect == null)
        {
            scrollRect = GetComponentInChildren<ScrollRect>();

            rankLines = new RankLineBase[rankRequestLength];
            for (int i = 0; i < rankRequestLength; i++)
            {
                rankLines[i] = Instantiate((i % 2 == 0) ? evenRankLinePrefab : oddRankLinePrefab, scrollRect.content, false);
            }
        }

        int visibleLines = VisibleLines;
        for (int i = 0; i < rankRequestLength; i++)
        {
            rankLines[i].gameObject.SetActive(i < visibleLines);
            rankLines[i].UserName = "";
            rankLines[i].RankColor = Color.clear;
            rankLines[i].UserNameColor = Color.white;
            rankLines[i].ScoresColor = Color.clear;
            rankLines[i].BadgeColor = Color.clear;
        }

        // Added on every activation and removed in OnMenuDeactivated, so the two calls must stay
        // paired.
        scrollRect.onValueChanged.AddListener(OnScrollvalueChanged);

        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }
        if (this.childNavigations == null)
        {
            this.childNavigations = GetComponentsInChildren<ChildNavigation>();
        }

        // Always opens on Survival and Overall; the forced call skips the network and sign-in
        // checks that MainMenuHandler.OnLeaderBoards makes before opening this menu.
        StartUpdateContent(ModeType.Survival, FilterType.Overall, -1, true);
        AutoSingletonBehaviour<NetworkServicesManager>.Instance.NetworkService.OnNetworkStateChanged += OnNetworkStateChanged;
    }

    public void OnMenuDeactivated()
    {
        scrollRect.onValueChanged.RemoveListener(OnScrollvalueChanged);
        // Stops a running load so the coroutine no longer fills rows after the menu closes, and
        // clears the gate.
        StopUpdateContent();
        AutoSingletonBehaviour<NetworkServicesManager>.Instance.NetworkService.OnNetworkStateChanged -= OnNetworkStateChanged;
    }

    public void OnBack()
    {
        ShowMenu(MenuType.Main, CloseOptions.Hide);
    }

    /// <summary>
    /// Mode buttons keep the current filter and filter buttons keep the current mode; each goes
    /// through the same change test.
    /// </summary>
    public void OnSurvival()
    {
        StartUpdateContent(ModeType.Survival, filterType);
    }

    public void OnTd()
    {
        StartUpdateContent(ModeType.Td, filterType);
    }

    public void OnCoop()
    {
        StartUpdateContent(ModeType.Coop, filterType);
    }

    public void OnOverall()
    {
        StartUpdateContent(modeType, FilterType.Overall);
    }

    public void OnFriends()
    {
        StartUpdateContent(modeType, FilterType.Friends);
    }

    public void OnMyScore()
    {
        StartUpdateContent(modeType, FilterType.MyScore);
    }

    /// <summary>
    /// Adds the axis value to the normalized position, clamped to 0..1, so holding the axis can
    /// pass the edge thresholds and page just as dragging does.
    /// </summary>
    public void OnAxis(float value)
    {
        var position = scrollRect.verticalNormalizedPosition + value;
        position = Mathf.Clamp01(position);
        scrollRect.verticalNormalizedPosition = position;
    }
}
