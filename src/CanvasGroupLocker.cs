/*
 * Turns CanvasGroup interactability off and back on, recording each disabled group as a weak
 * reference. On restore, a group that is destroyed or collected compares equal to null and is
 * skipped. Lock records and disables a group, and the unlock methods re-enable only recorded
 * groups. The LockAll variants pick only groups that are interactable at that moment, so groups
 * disabled elsewhere stay disabled after an unlock.
 */
using System.Collections.Generic;
using UnityEngine;

public class CanvasGroupLocker
{
    List<System.WeakReference> lockedGroups = new List<System.WeakReference>();

    public void LockAll()
    {
        var allGroups = Object.FindObjectsOfType<CanvasGroup>();
        foreach (var group in allGroups)
        {
            if (group.interactable == true)
                Lock(group);
        }
    }

    public void UnlockAll()
    {
        foreach(var item in lockedGroups)
        {
            var group = item.Target as CanvasGroup;
            if(group != null)
            {
                group.interactable = true;
            }
        }

        lockedGroups.Clear();
    }

    public void LockAllButNotInTransform(Transform transform)
    {
        var allGroups = Object.FindObjectsOfType<CanvasGroup>();
        // Includes groups on the transform itself as well as its descendants.
        var groupsToSkip = new List<CanvasGroup>(transform.GetComponentsInChildren<CanvasGroup>());
        foreach (var group in allGroups)
        {
            if (group.interactable == true && groupsToSkip.Contains(group) == false)
                Lock(group);
        }
    }

    /// <summary>
    /// Re-enables recorded groups outside the transform but clears the whole list, so recorded
    /// groups under it stay disabled and are no longer tracked.
    /// </summary>
    public void UnlockAllButNotInTransform(Transform transform)
    {
        var groupsToSkip = new List<CanvasGroup>(transform.GetComponentsInChildren<CanvasGroup>());
        foreach (var item in lockedGroups)
        {
            var group = item.Target as CanvasGroup;
            if (group != null && groupsToSkip.Contains(group) == false)
            {
                group.interactable = true;
            }
        }

        lockedGroups.Clear();
    }

    public void Lock(CanvasGroup group)
    {
        lockedGroups.Add(new System.WeakReference(group));
        group.interactable = false;
    }

    /// <summary>
    /// Returns right after removing the first matching record, so the list is never changed while
    /// the loop keeps iterating. A group locked twice needs two Unlock calls.
    /// </summary>
    public void Unlock(CanvasGroup group)
    {
        foreach(var item in lockedGroups)
        {
            var target = item.Target as CanvasGroup;
            if(target != null && target == group)
            {
                target.interactable = true;
                lockedGroups.Remove(item);
                return;
            }
        }
    }

    /// <summary>
    /// Unlike LockAll, this also records groups that are already non-interactable, so
    /// UnlockAllInTransform enables them too.
    /// </summary>
    public void LockAllInTransform(Transform transformToLock)
    {
        var groups = transformToLock.GetComponentsInChildren<CanvasGroup>();
        foreach(var group in groups)
        {
            Lock(group);
        }
    }

    public void UnlockAllInTransform(Transform transformToUnlock)
    {
        var groups = transformToUnlock.GetComponentsInChildren<CanvasGroup>();
        foreach (var group in groups)
        {
            Unlock(group);
        }
    }
}
