/*
 * Owns the single IPrefs store, defaulting to DefaultPrefs, and loads it during Init. Save raises
 * OnBeforeSave before writing and Load raises OnAfterLoad after reading, where a handler stamps
 * the current version and seeds first-run volume and brightness.
 */
using System;
using UnityEngine;

[AddComponentMenu("")]
public sealed class SaveManager : AutoSingletonBehaviour<SaveManager>
{
	private SaveManager() {  }

	public IPrefs Prefs { get; private set; }

	/// <summary>
	/// Empty default handlers let both events be raised without a null check.
	/// </summary>
	public event Action OnBeforeSave = () => {};
	public event Action OnAfterLoad = () => {};

	protected override void Init()
	{
		// Subscribing before Load makes the version check run on this first load as well.
		OverridePrefsInit();

		if (this.Prefs == null)
		{
			this.Prefs = new DefaultPrefs();
		}

		this.Load();
	}
	
	public void Save()
	{
		this.OnBeforeSave();

		this.Prefs.Save();
	}

	public void Load()
	{
		this.Prefs.Load();

		this.OnAfterLoad();
	}

    private void OverridePrefsInit() 
	{
        this.OnAfterLoad += () => 
        {
            // Both flags are read before any write below, since the writes change what they
            // report.
            bool isFirstRun = SaveTools.IsFirstRun;
            bool isNewVersion = SaveTools.IsNewVersion;

            if (isFirstRun || isNewVersion) 
            {
                // Reseting version for new version init
                SaveTools.SetInt(PrefsKey.Version_Major, Versions.major);
                SaveTools.SetInt(PrefsKey.Version_Minor, Versions.minor);
                SaveTools.SetInt(PrefsKey.Version_Micro, Versions.micro);
                SaveTools.SetInt(PrefsKey.Version_Build, Versions.build);
            }

            if (isFirstRun) 
            {
                SaveTools.SetInt(PrefsKey.Settings_MusicVolume, 50);
                SaveTools.SetInt(PrefsKey.Settings_SoundsVolume, 50);
                SaveTools.SetInt(PrefsKey.Settings_Brightness, 50);
            }
        };
    }
    
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	public new static void InstantiateSingleton()
	{
		AutoSingletonBehaviour<SaveManager>.InstantiateAutoSingleton();
	}
}
