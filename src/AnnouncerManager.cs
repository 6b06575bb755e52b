/*
 * Queues announcements and shows them on two Announcement instances, which Init creates under the
 * tagged root. Add appends to the queue, trims it once it grows past the limit, then calls
 * TryPlay. TryPlay also runs on Resume and whenever an instance starts fading or finishes. It
 * interrupts whatever is playing and starts the oldest queued entry on a free instance along with
 * its sound. If more entries are waiting, it interrupts that instance too, so the queue advances
 * as fast as the fade animations allow. Pause only blocks TryPlay.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class AnnouncerManager : SceneSingletonBehaviour<AnnouncerManager>
{
    private const int simultaneouslyCount = 2;

    [Header("Prefabs")]
    [SerializeField] private Announcement announcementPrefab;

    [Header("Limits")]
    [SerializeField] private uint maxAnnouncementCount = 3;

    [Header("Tags")]
    [SerializeField, CustomAttributes.TagAsString] private string announcerRootTag = "";

    [Header("Dev")]
    [SerializeField, CustomAttributes.ReadOnly] private List<AnnouncementInfo> announcementsInfo;
    /// <summary>
    /// Starts paused, so Add only queues entries until Resume is called.
    /// </summary>
    [SerializeField, CustomAttributes.ReadOnly] private bool paused = true;

    private Announcement[] announcements = new Announcement[simultaneouslyCount];

    protected override void Init()
    {
        var announcerRoot = GameObject.FindGameObjectWithTag(announcerRootTag).transform;

        for (int i = 0; i < simultaneouslyCount; ++i)
        {
            announcements[i] = Instantiate(announcementPrefab, announcerRoot, false);

            announcements[i].OnFadingStarted += OnAnnouncementFadingStarted;
            announcements[i].OnPlayingFinished += OnAnnouncementPlayingFinished;
        }
    }

    public void Add(AnnouncementInfo info)
    {
        announcementsInfo.Add(info);

        if (announcementsInfo.Count > maxAnnouncementCount)
        {
            // Drops the middle entry rather than the oldest or the newest. With the default limit
            // 3, a fourth Add makes the count 4 and removes index 1, so the first, third and new
            // entries are kept.
            announcementsInfo.RemoveAt((int)maxAnnouncementCount / 2);
        }

        TryPlay();
    }

    public void Add(string text)
    {
        Add(new AnnouncementInfo(false, text, null));
    }

    public void Reset()
    {
        announcementsInfo.Clear();

        InterruptPlaying();
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
        
        TryPlay();
    }

    //------------------------------------------------

    private int PlayingCount()
    {
        int count = 0;

        for (int i = 0; i < simultaneouslyCount; ++i)
        {
            if (announcements[i].IsPlaying)
            {
                count++;
            }
        }
        
        return count;
    }

    private int FadingCount()
    {
        int count = 0;

        for (int i = 0; i < simultaneouslyCount; ++i)
        {
            if (announcements[i].IsFading)
            {
                count++;
            }
        }

        return count;
    }

    private void InterruptPlaying()
    {
        for (int i = 0; i < simultaneouslyCount; ++i)
        {
            if (announcements[i].IsPlaying)
            {
                announcements[i].Interrupt();
            }
        }
    }

    private void TryPlay()
    {
        if (!paused && announcementsInfo.Count > 0)
        {
            int playingCount = PlayingCount();
            int fadingCount = FadingCount();

            if (playingCount > 0)
            {
                // Interrupt only sets an animator trigger, so the counts read above still hold for
                // the check below.
                InterruptPlaying();
            }

            // Starts a new entry when nothing is playing, or when exactly one instance plays and
            // it is already fading. Fading implies playing, so at most one fresh announcement
            // overlaps a fading one.
            if (playingCount == 0 || (playingCount < simultaneouslyCount && fadingCount == 1))
            {
                for (int i = 0; i < simultaneouslyCount; ++i)
                {
                    if (!announcements[i].IsPlaying)
                    {
                        announcements[i].PlayWithText(announcementsInfo[0].Text);

                        SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(announcementsInfo[0].AudioClip);

                        announcementsInfo.RemoveAt(0);

                        // With more entries waiting, the entry just started is interrupted at
                        // once. Its fade event then calls TryPlay again to show the next entry.
                        if (announcementsInfo.Count > 0)
                        {
                            announcements[i].Interrupt();
                            return;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }
    }

    private void OnAnnouncementFadingStarted()
    {
        TryPlay();
    }

    private void OnAnnouncementPlayingFinished()
    {
        TryPlay();
    }
}
