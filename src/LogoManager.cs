/*
 * Drives the scene's falling text menu on the hex field. Init spawns the menu prefab under the
 * tagged logo root and hides it. PrepareToStart drops the menu from fallingHeight, reserves hex
 * areas at its obstacles and shakes on landing. PrepareToFinish, only after a start, opens a hole
 * per obstacle and sinks the menu, then hides it and releases the areas when the sequence ends.
 * usedAreas keeps the handles returned by HexManager so each release frees exactly the areas that
 * were added.
 */
using CustomAttributes;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class LogoManager : SceneSingletonBehaviour<LogoManager>
{
    [Header("Falling Settings")]
    [SerializeField] private float fallingHeight = 75.0f;
    [SerializeField] private float fallingDuration = 2.0f;

    [Header("Prefabs")]
    [SerializeField] private GameObject textMenuPrefab = null;

    [Header("Down Text Menu Settings")]
    [SerializeField] private float movingDuration = 1.0f;
    [SerializeField] private float height = -6.0f;

    [Header("Tags")]
    [TagAsString]
    [SerializeField] private string logoRootTag = "";

    private GameObject textMenu;
    private ObstaclesComponent obstacles;
    private List<HexUsedArea> usedAreas = new List<HexUsedArea>(20);
    private Sequence finishSequence;
    private bool started = false;

    protected override void Init()
    {
        Transform logoRoot = GameObject.FindGameObjectWithTag(logoRootTag).transform;

        textMenu = Instantiate(textMenuPrefab, logoRoot, true);
        obstacles = textMenu.GetComponentInChildren<ObstaclesComponent>();

        textMenu.SetActive(false);
    }

    public void PrepareToStart()
    {
        // A finish sequence still running would hide the menu and release areas mid-drop, so it is
        // killed first.
        if (finishSequence != null && !finishSequence.IsComplete())
            finishSequence.Kill();
        finishSequence = null;

        started = true;

        textMenu.SetActive(true);
        Vector3 pos = textMenu.transform.localPosition;
        pos.y = fallingHeight;
        textMenu.transform.localPosition = pos;

        AddUsedArea();

        textMenu.transform.DOLocalMoveY(0.0f, fallingDuration)
            .SetEase(Ease.InCubic)
            .onComplete = () =>
            {
                SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(textMenu.transform.localPosition);
            };
    }

    public void PrepareToFinish()
    {
        if (started)
        {
            started = false;

            // The areas are released and added again around the hole creation, which leaves fresh
            // handles for the final callback to release.
            RemoveUsedArea();

            foreach (Obstacle obstacle in obstacles.Obstacles)
            {
                // The radius is rounded to a whole hex count; for example, 2.6 becomes 3.
                SceneSingletonBehaviour<HexManager>.Instance.CreateHole(obstacle.Position, 0, (uint)Mathf.RoundToInt(obstacle.Radius), height, 0.0f, movingDuration);
            }

            AddUsedArea();

            finishSequence = DOTween.Sequence();
            // With the defaults the menu moves to -12 over 2 seconds, twice the height and
            // duration given to the holes.
            finishSequence.Append(textMenu.transform.DOLocalMoveY(height * 2.0f, movingDuration * 2.0f)
                .SetEase((float time, float duration, float overshootOrAmplitude, float period) =>
                {
                    return HexTools.EasingUp(time, 0.0f, 1.0f, duration);
                }));
            finishSequence.AppendCallback(() =>
            {
                textMenu.SetActive(false);
                RemoveUsedArea();
            });
        }
    }

    private void AddUsedArea()
    {
        foreach (Obstacle obstacle in obstacles.Obstacles)
        {
            usedAreas.Add(SceneSingletonBehaviour<HexManager>.Instance.AddUsedArea(obstacle.Position, (uint)Mathf.RoundToInt(obstacle.Radius)));
        }
    }
    private void RemoveUsedArea()
    {
        foreach (HexUsedArea usedArea in usedAreas)
            SceneSingletonBehaviour<HexManager>.Instance.RemoveUsedArea(usedArea);
        usedAreas.Clear();
    }
}
