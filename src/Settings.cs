/*
 * Names the settings JSON key behind each field; the base constructor receives the dictionary that
 * BackBone parses from the settings resource. BackBone reads the bundle, link, share message,
 * remove-ads id and unlockables from it.
 */
using System.Collections.Generic;
using Spine;

public class Settings : SettingsBase
{
    [Setting("bundle", true)] public string bundle;
    [Setting("remove_ads", true)] public string removeAds;
    [Setting("rate_title")] public string rateTitle;
    [Setting("rate_description")] public string rateDescription;
    [Setting("rate_ok")] public string rateOk;
    [Setting("rate_later")] public string rateLater;
    [Setting("rate_dont_show")] public string rateDontShow;
    [Setting("applovin_id", true)] public string applovinId;
    [Setting("unity_ads_id", true)] public string unityAdsId;
    [Setting("inmobi_id", true)] public string inMobiId;
    [Setting("link", true)] public string link;
    [Setting("share_message")] public string shareMessage;
    [Setting("unlockables")] public Unlockable[] unlockables;

    public Settings(Dictionary<string, object> source) : base(source) {}
}
