/*
 * Holds the game's shared state and runs its start-up. Awake stores this object as the static
 * instance and parses the "settings" text resource into dictionaries, lists and scalars for
 * Settings to map onto fields. It then sets up the stat registry and the unlockables, starts
 * billing and game services, and gives sharing its getters. The rest of the class keeps a stack of
 * screens for Show and Back, and reads the purchase and rating flags from EncryptedPlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Spine;

public class BackBone : BaseClass
{
    public static BackBone instance;
    public static Settings settings;
    [Var("score", "Score", true, 0)] public static int score;

    public bool playing;
    public Screen screen;
    private Stack<Screen> history = new Stack<Screen>();

    // Unscaled, so menus keep moving while an ad has frozen the game's time.
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }

    /// <summary>
    /// The key joins "purchased_" with the remove-ads product id from settings, so Awake must have
    /// run first; an id of "x" reads "purchased_x".
    /// </summary>
    public static bool adsDisabled { get { return EncryptedPlayerPrefs.GetInt("purchased_" + settings.removeAds, 0) == 1; } }

    public static bool rated
    {
        get { return EncryptedPlayerPrefs.GetInt("rated", 0) == 1; }
        set { EncryptedPlayerPrefs.SetInt("rated", value ? 1 : 0); }
    }

    void Awake()
    {
        instance = this;
        // Read returns a Dictionary<string, object> only for a JSON object, so a settings root of
        // any other kind makes this cast throw.
        settings = new Settings((Dictionary<string, object>) Read(JsonDocument.Parse(Resources.Load<TextAsset>("settings").text).RootElement));
        Debug.Log("settings read for " + settings.bundle);
        VarManager.Initialize();
        Debug.Log("stats: " + string.Join(", ", VarManager.lookup.Keys));
        for(int i = 0; i < settings.unlockables.Length; i++) settings.unlockables[i].Initialize(i);
        Unlockable.CheckAll();
        BillingWrapper.Init();
        GameServicesWrapper.Init();
        // These lambdas read their values when sharing asks for them, not now, so they pick up the
        // current settings and the composer's image at that moment.
        TwitterWrapper.GetMessage = () => settings.shareMessage;
        TwitterWrapper.GetLink = () => settings.link;
        TwitterWrapper.GetImage = () => ImageComposer.instance.GetImage();
    }

    static object Read(JsonElement e)
    {
        switch(e.ValueKind)
        {
            case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
            case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
            case JsonValueKind.String: return e.GetString();
            // Integers that fit a long become long; fractions and larger numbers become double. So
            // 3 gives 3L and 3.5 gives 3.5.
            case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object) e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
        }
        // JSON null, and any kind not listed above, gives null.
        return null;
    }

    public static void RateApp()
    {
        rated = true;
        Application.OpenURL(settings.link);
    }

    public static string Parse(string value, Dictionary<string, string> dictionary)
    {
        // Each {key} is replaced in the dictionary's order, so "Score {score}" with score mapped
        // to "12" gives "Score 12". A value that itself holds braces of a later key is replaced
        // again.
        foreach(KeyValuePair<string, string> pair in dictionary) value = value.Replace("{" + pair.Key + "}", pair.Value);
        return value;
    }

    public void Show(Screen s)
    {
        // The outgoing screen is hidden and pushed so Back can return to it; the very first Show
        // pushes nothing.
        if(screen != null)
        {
            screen.Hide();
            history.Push(screen);
        }
        screen = s;
        s.Show();
    }

    public void Back()
    {
        // With nothing pushed, Back does nothing, so the first screen stays up.
        if(history.Count == 0) return;
        screen.Hide();
        screen = history.Pop();
        screen.Show();
    }
}
