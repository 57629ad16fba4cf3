/*
 * Rotates interstitial ads across several ad SDKs. A persistent singleton initializes every
 * connector and applies a mediation config: first the defaults, then the saved copy, then a copy
 * fetched periodically. Show counts calls until the configured rate is reached, then picks a
 * random primary network and falls back to untried backups. Each connector wraps one SDK behind
 * IConnector, and its CanShow also asks the SDK to load an ad when none is ready. TwitterWrapper
 * posts content gathered from static delegates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InterstitialManager : BaseClass
{
	public static InterstitialManager instance;

	public int rate;
	public List<string> networks;
	public List<string> backups;

	public Dictionary<string, IConnector> connectors;
	bool initialized;

	/// <summary>
	/// Counts calls since the last shown ad; starting at 2 with rate 8, the first ad is tried on
	/// the sixth Show call.
	/// </summary>
	public int count;

	List<string> tried;

	int tries;

	public InterstitialManager()
	{
		networks = new List<string>();
		backups = new List<string>();

		connectors = new Dictionary<string, IConnector>()
		{
			{ "unityads",    new UnityAdsConnector() },
			{ "applovin",    new ApplovinConnector() },
			{ "inmobi",		 new InMobiConnector() },
			{ "chartboost",	 new ChartboostConnector() }
		};

		count = 2;

		tried = new List<string>();
	}

	IEnumerator Start()
	{
		// Only the first instance survives and keeps its object across scene loads; a duplicate
		// removes its own component and stops.
		if (instance != null)
		{
			Destroy(this);
			yield break;
		}

		instance = this;

		DontDestroyOnLoad(gameObject);

		if (BackBone.adsDisabled)
		{
			yield break;
		}

		foreach (var entry in connectors)
		{
			if (entry.Value != null)
			{
				yield return 0;
				entry.Value.Initialize();
			}
		}

		initialized = true;

		string initial = "8\ninmobi,applovin\napplovin,applovin,applovin,unityads,chartboost";

		// Read before the defaults are applied, because GetNetworks stores every string it accepts
		// under this same key; the defaults stay in place if the saved string is rejected.
		var saved = EncryptedPlayerPrefs.GetString("ad_networks_mediation", initial);

		GetNetworks(initial);

		if (EncryptedPlayerPrefs.HasKey("ad_networks_mediation"))
		{
			initial = saved;
			GetNetworks(initial);
		}


		while (true)
		{
			var www = new WWW("http://mediation.example/games/mediation.php?platform=ios&game=" + BackBone.settings.bundle);
			www.threadPriority = ThreadPriority.Low;

			yield return www;

			if (String.IsNullOrEmpty(www.error))
			{
				GetNetworks(www.text);
			}

			// Refetches the config every 6000 seconds while the object lives; a failed request
			// keeps the current lists.
			yield return new WaitForSeconds(6000);
		}

	}

	public void Show()
	{
		if (DialogWrapper.RatePopup())
		{
			return;
		}

		if (BackBone.adsDisabled)
		{
			return;
		}

		if (!initialized)
		{
			return;
		}
			
		// count keeps rising while no network can show, so each later call tries again until one
		// succeeds and resets it.
		count++;

		if (count < rate)
		{
			return;
		}

		tried.Clear();
		tries = 0;

		if (ChooseNetwork(false))
		{
			count = 0;
		}

	}

	/// <summary>
	/// The first call draws from all primaries, while retries draw from backups not yet in tried. A
	/// refusing or unknown network is marked tried and the method recurses, up to ten attempts per
	/// Show.
	/// </summary>
	public bool ChooseNetwork(bool backups)
	{
		List<string> available = new List<string>();

		if (!backups)
		{
			for (int i = 0; i < networks.Count; i++)
			{
				available.Add(networks[i]);
			}
		}
		else
		{
			for (int i = 0; i < this.backups.Count; i++)
			{
				if (!tried.Contains(this.backups[i]))
				{
					available.Add(this.backups[i]);
				}
			}
		}

		if (available.Count == 0)
		{
			return false;
		}

		string ad = available[UnityEngine.Random.Range(0, available.Count)];

		if (connectors.ContainsKey(ad))
		{
			if (connectors[ad] != null)
			{
				if (connectors[ad].CanShow)
				{
					Debug.Log("showing " + ad);
					connectors[ad].Show();
					return true;
				}
				else
				{
					tried.Add(ad);
					Debug.Log("can't show " + ad);
				}
			}
		}
		else
		{
			tried.Add(ad);
		}

		tries++;

		if (tries < 10)
		{
			Debug.Log("trying again");
			return ChooseNetwork(true);
		}

		return false;
	}

	public void GetNetworks(string s)
	{
		int rate = 8;

		string[] parts = s.Replace("\r", String.Empty).Split(new [] { '\n' });

		if (parts.Length < 3)
		{
			return;
		}

		if (!int.TryParse(parts[0], out rate))
		{
			return;
		}

		// Names are lowercased and "unity" becomes "unityads", but whitespace isn't trimmed, so "
		// applovin" fails ValidateNetwork and is dropped.
		string[] networkNames = parts[1].Split(new [] { ',' });

		List<string> validNetworks = new List<string>();

		for (int i = 0; i < networkNames.Length; i++)
		{
			networkNames[i] = networkNames[i].ToLower();

			if (networkNames[i] == "unity")
			{
				networkNames[i] = "unityads";
			}

			if (ValidateNetwork(networkNames[i]))
			{
				validNetworks.Add(networkNames[i]);
			}
		}

		string[] backupNames = parts[2].Split(new [] { ',' });

		List<string> validBackups = new List<string>();

		for (int i = 0; i < backupNames.Length; i++)
		{
			backupNames[i] = backupNames[i].ToLower();

			if (backupNames[i] == "unity")
			{
				backupNames[i] = "unityads";
			}

			if (ValidateNetwork(backupNames[i]))
			{
				validBackups.Add(backupNames[i]);
			}
		}

		// A config with no known backups is rejected entirely, and one with no known primaries
		// reuses the backups; lines "5", "foo", "chartboost" give rate 5 with chartboost in both
		// lists.
		if (validBackups.Count == 0)
		{
			return;
		}

		if (validNetworks.Count == 0)
		{
			for (int i = 0; i < validBackups.Count; i++)
			{
				validNetworks.Add(validBackups[i]);
			}
		}

		this.rate = rate;
		this.networks = validNetworks;
		this.backups = validBackups;
		EncryptedPlayerPrefs.SetString("ad_networks_mediation", s);
	}


	public bool ValidateNetwork(string s)
	{
		return connectors.ContainsKey(s);
	}
}

public class ApplovinConnector : IConnector
{
	public ApplovinListener listener;

	public ApplovinConnector()
	{
	}

	#region IConnector implementation

	/// <summary>
	/// Reading CanShow asks AppLovin to preload when nothing is cached, so a false answer now can
	/// turn true on a later Show.
	/// </summary>
	public bool CanShow
	{
		get
		{
			if (AppLovin.HasPreloadedInterstitial())
			{
				return true;
			}

			AppLovin.PreloadInterstitial();

			return false;
		}
	}

	public void Initialize()
	{
		// The listener object's name matches the string given to SetUnityAdListener, which routes
		// SDK events to it by that name.
		listener = new GameObject("ApplovinListener").AddComponent<ApplovinListener>();
		AppLovin.SetSdkKey(BackBone.settings.applovinId);
		AppLovin.InitializeSdk();

		AppLovin.PreloadInterstitial();
		AppLovin.SetUnityAdListener("ApplovinListener");
		AppLovin.PreloadInterstitial();
	}

	public void Show()
	{
		AppLovin.ShowInterstitial();
	}

	#endregion
}

public class UnityAdsConnector : IConnector
{
	public UnityAdsConnector()
	{
	}

	#region IConnector implementation

	public bool CanShow
	{
		get
		{
			return UnityEngine.Advertisements.Advertisement.isReady();
		}
	}

	public void Initialize()
	{
		UnityEngine.Advertisements.Advertisement.Initialize(BackBone.settings.unityAdsId);
	}

	public void Show()
	{
		UnityEngine.Advertisements.Advertisement.Show("defaultVideoAndPictureZone", new UnityEngine.Advertisements.ShowOptions());
	}

	#endregion


}

public class ChartboostConnector : IConnector
{
	public ChartboostConnector()
	{
	}

	#region IConnector implementation

	public bool CanShow
	{
		get
		{
			if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
			{
				return true;
			}

			ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);

			return false;
		}
	}

	public void Initialize()
	{
		ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);

		// Tells Chartboost not to display an interstitial while the game is being played.
		ChartboostSDK.Chartboost.shouldDisplayInterstitial += delegate(ChartboostSDK.CBLocation arg) {
			return !BackBone.instance.playing;
		};
	}

	public void Show()
	{
		ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
	}

	#endregion


}

public class InMobiConnector : IConnector
{
	/// <summary>
	/// loaded marks a received, unshown ad. failed lets CanShow request one new load after a failed
	/// load, and a dismissed ad starts the next load itself.
	/// </summary>
	bool loaded;
	bool failed;

	public InMobiConnector()
	{
	}

	#region IConnector implementation

	public bool CanShow
	{
		get
		{
			if (!loaded && failed)
			{
				failed = false;
				InmobiAd.Instance().LoadInterstitialAd(true);
			}

			return loaded;

		}
	}

	public void Initialize()
	{
		InmobiAd.Instance().Init(BackBone.settings.inMobiId, false);
		InmobiAd.Instance().LoadInterstitialAd(true);

		InmobiAdAgent.OnReceiveAdInterstitial += delegate()
		{
			loaded = true;
		};

		InmobiAdAgent.OnFailedToReceiveAdInterstitial += delegate(string err)
		{
			failed = true;
			loaded = false;
		};
		
		
		InmobiAdAgent.OnDismissScreenInterstitial += delegate()
		{
			loaded = false;
			failed = false;
			InmobiAd.Instance().LoadInterstitialAd(true);
		};
		

	}

	public void Show()
	{

		InmobiAd.Instance().ShowInterstitialAd();
		loaded = false;
	}

	#endregion


}

public class ApplovinListener : BaseClass
{
	public ApplovinListener()
	{
	}

	void Awake()
	{
		DontDestroyOnLoad(gc);
	}

	/// <summary>
	/// Freezes game time while an AppLovin interstitial is on screen, then resumes it and preloads
	/// the next ad when it hides.
	/// </summary>
	void onAppLovinEventReceived(string ev)
	{
		if (ev == "DISPLAYEDINTER")
		{
			Time.timeScale = 0;
		}

		if (ev == "HIDDENINTER")
		{
			Time.timeScale = 1;
			AppLovin.PreloadInterstitial();
		}
	}
}

public class TwitterWrapper
{
	public delegate Texture2D GetImageDelegate();
	public delegate string GetLinkDelegate();
	public delegate string GetMessageDelegate();

	public static GetMessageDelegate GetMessage;
	public static GetImageDelegate GetImage;
	public static GetLinkDelegate GetLink;

	public TwitterWrapper()
	{
	}

	[Spine.Button.ActionAttribute()]
	public static void TweetAction(Spine.Button button, string param)
	{
		// GetMessage, GetLink and GetImage must be assigned beforehand; invoking an unassigned
		// delegate throws NullReferenceException.
		ShareScore(GetMessage(), GetLink(), GetImage());
	}

	public static void ShareScore(string text, string url, Texture2D image)
	{
		iOS_PostToServices.Tweet(text, url, image);

	}
}
