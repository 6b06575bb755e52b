using CustomAttributes;
using UnityEngine;

/// <summary>
/// Developer menu holder; the toggles report state from their handles but their setters do nothing
/// yet.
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
	}

	public bool ShowFps
	{
		// True only while an FPS object exists; setting the property does not create one.
		get => fpsTransform != null;
		set
		{
		}
	}

	public bool ShowPerfInfo
	{
		// Tied to the perf coroutine handle, which nothing here starts.
		get => perfRoutine != null;
		set
		{
		}
	}

	public bool GodMode
	{
		// God mode counts as on only while its coroutine handle is set.
		get => godRoutine != null;
		set
		{
		}
	}
}
