using System.Collections;
using CustomAttributes;
using UnityEngine;

/// <summary>
/// Developer menu holder: the two cheat buttons together open and close the cheat menu; the
/// toggles report state from their handles.
/// </summary>
public sealed class CheatsManager : SceneSingletonBehaviour<CheatsManager>
{
    [Header("Prefabs")]
	[SerializeField]
	private Transform cheatMenuPrefab;

	[SerializeField]
	private Transform fpsPrefab;

	[SerializeField]
	private BoolTextWrapperComponent perfInfoPrefab;

    [Header("Buttons to activate cheats menu")]
    [SerializeField, EnumAsString(typeof(ButtonBindingsType))]
    private string cheatButton1 = "";

    [SerializeField, EnumAsString(typeof(ButtonBindingsType))]
    private string cheatButton2 = "";

    [Header("Tags")]
    [SerializeField, TagAsString]
    private string hudRootTag = "";

    [SerializeField, TagAsString]
    private string menuRootTag = "";

    private Transform hudRootTransform;
	private Transform menuRootTransform;

	private Transform cheatMenuTransform;
	private Transform fpsTransform;

	private BoolTextWrapperComponent perfInfo;
	private Coroutine perfRoutine;
	private Coroutine godRoutine;

	private CanvasGroupLocker groupLocker = new CanvasGroupLocker();

	private string cheatButton1Name = "";
    private string cheatButton2Name = "";

	protected override void Init()
	{
		hudRootTransform = GameObject.FindGameObjectWithTag(hudRootTag).transform;
		menuRootTransform = GameObject.FindGameObjectWithTag(menuRootTag).transform;
		cheatButton1Name = AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(cheatButton1);
		cheatButton2Name = AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(cheatButton2);
	}

	private void Update()
	{
		// Pressing the second cheat button while holding the first opens the cheat menu over the
		// locked menus, or closes it and unlocks them.
		if (Input.GetButton(cheatButton1Name) && Input.GetButtonDown(cheatButton2Name))
		{
			if (cheatMenuTransform == null)
			{
				groupLocker.LockAll();
				cheatMenuTransform = Instantiate(cheatMenuPrefab, menuRootTransform, false);
			}
			else
			{
				Destroy(cheatMenuTransform.gameObject);
				cheatMenuTransform = null;
				groupLocker.UnlockAll();
			}
		}
	}

	public bool ShowFps
	{
		// True only while an FPS object exists.
		get => fpsTransform != null;
		set
		{
			if (value)
			{
				fpsTransform = Instantiate(fpsPrefab, hudRootTransform, false);
			}
			else
			{
				Destroy(fpsTransform.gameObject);
				fpsTransform = null;
			}
		}
	}

	public bool ShowPerfInfo
	{
		// Tied to the perf coroutine handle, which refreshes the perf info on the HUD.
		get => perfRoutine != null;
		set
		{
			if (value)
			{
				perfInfo = Instantiate(perfInfoPrefab, hudRootTransform, false);
				perfRoutine = StartCoroutine(PerfInfoRoutine());
			}
			else
			{
				StopCoroutine(perfRoutine);
				perfRoutine = null;
				Destroy(perfInfo.gameObject);
			}
		}
	}

	public bool GodMode
	{
		// God mode counts as on only while its coroutine handle is set.
		get => godRoutine != null;
		set
		{
			if (value)
			{
				godRoutine = StartCoroutine(GodModeRoutine());
			}
			else
			{
				StopCoroutine(godRoutine);
				godRoutine = null;
			}
		}
	}

	private IEnumerator PerfInfoRoutine()
	{
		// Shows every frame whether the performance mode is active.
		while (true)
		{
			perfInfo.Value = AutoSingletonBehaviour<PerformanceManager>.Instance.IsActivePerfomanceMode;
			yield return null;
		}
	}

	private IEnumerator GodModeRoutine()
	{
		// Every frame the living heroes get their full health and armour back.
		while (true)
		{
			foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes)
			{
				hero.Hp = hero.MaxHp + hero.MaxArmor;
			}
			yield return null;
		}
	}
}
