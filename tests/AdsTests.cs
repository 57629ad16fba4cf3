/*
 * Drives the ad layer through the Game harness by stepping frames and reading the captured log and
 * public state. It covers when the banner shows, the order in which the SDKs start, and how a
 * mediation plan is parsed, saved and fetched again. A plan has three lines: a rate, the networks
 * and the backups. It also covers how Show counts toward the rate and falls back to backups, and
 * when each network connector reports CanShow. Tests that need a PlayerPrefs value or a server
 * answer before start-up call Reset first and then Start with fresh false, so the reset cannot
 * wipe it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AdsTests
{
    [Fact]
    public void BannerShownAtStartHiddenWhilePlayingAndBackHalfASecondAfter()
    {
        // Start steps one frame, which is enough for the banner to be up before play begins.
        Game.Start();
        Assert.True(BannerManager.banner.visible);

        BackBone.instance.playing = true;
        Game.Frames(1);
        Assert.False(BannerManager.banner.visible);

        BackBone.instance.playing = false;
        // At 1/60 s a frame, 20 frames are about 0.33 s after play stops, still under half a
        // second. The next 20 bring it to about 0.67 s, past it.
        Game.Frames(20);
        Assert.False(BannerManager.banner.visible);
        Game.Frames(20);
        Assert.True(BannerManager.banner.visible);
    }

    [Fact]
    public void BannerSwitchedOffWhenAdsAreRemoved()
    {
        Game.Reset();
        // A paid remove-ads product read at start-up means no Ads object and no banner are ever
        // created.
        PlayerPrefs.SetInt("purchased_com.example.spinegame.removeads", 1);
        Game.Start(10, false);

        Assert.Null(GameObject.Find("Ads"));
        Assert.Null(BannerManager.banner);
        Assert.DoesNotContain("banner shown", Game.log.ToString());
    }

    [Fact]
    public void SdksStartOneAFrameThenSavedAndServerPlans()
    {
        Game.Reset();
        // The saved plan applies at start-up, and the server's plan replaces it once the answer
        // comes back.
        PlayerPrefs.SetString("ad_networks_mediation", "5\nunity\nchartboost");
        Game.mediation = "3\nchartboost\nunityads";
        // After two frames only the first SDK has started, so the SDKs start one per frame.
        Game.Start(2, false);
        Assert.Contains("Unity Ads: started", Game.log.ToString());
        Assert.DoesNotContain("AppLovin: started", Game.log.ToString());
        Game.Frames(3);
        InterstitialManager ads = InterstitialManager.instance;
        // The saved plan is in use: its 'unity' is read as 'unityads', and 'chartboost' from the
        // backup line does not enter networks.
        Assert.Equal(5, ads.rate);
        Assert.Equal(new[] { "unityads" }, ads.networks);

        // Until polls because the answer travels over a real socket from the harness's local
        // server.
        Game.Until(() => ads.rate == 3);
        Assert.Equal(new[] { "chartboost" }, ads.networks);

        Game.mediation = "4\napplovin\nunityads";
        // One 5999-second frame is not enough to ask the server again, but one more second is,
        // after which the new plan with rate 4 arrives.
        Game.Frames(1, 5999);
        Assert.Equal(3, ads.rate);
        Game.Frames(1, 1);
        Game.Until(() => ads.rate == 4);
    }

    [Fact]
    public void DefaultPlanKeptWhenTheServerFails()
    {
        Game.Start(5);
        // mediation is null after Reset, so the local server answers 404 and the built-in plan
        // stays.
        Game.Until(() => Game.log.ToString().Contains("WWW failed"));
        InterstitialManager ads = InterstitialManager.instance;
        Assert.Equal(8, ads.rate);
        Assert.Equal(new[] { "inmobi", "applovin" }, ads.networks);
        Assert.Equal(new[] { "applovin", "applovin", "applovin", "unityads", "chartboost" }, ads.backups);
    }

    [Fact]
    public void GetNetworksTakesOrRejectsAPlanWhole()
    {
        Game.Start(5);
        InterstitialManager ads = InterstitialManager.instance;

        // CRLF line ends are accepted and names match whatever their case. 'unity' becomes
        // 'unityads' and the unknown 'nobody' is dropped, giving networks unityads, inmobi and
        // backups chartboost.
        ads.GetNetworks("4\r\nUnity,nobody,InMobi\r\nnobody,chartboost");
        Assert.Equal(4, ads.rate);
        Assert.Equal(new[] { "unityads", "inmobi" }, ads.networks);
        Assert.Equal(new[] { "chartboost" }, ads.backups);

        // With no known name on the networks line, the expected networks are unityads and
        // applovin, taken from the next line.
        ads.GetNetworks("2\nnobody\nunity,applovin");
        Assert.Equal(new[] { "unityads", "applovin" }, ads.networks);

        // Each plan below is refused whole: one has only unknown backups, one has a rate that is
        // not a number, and one lacks a third line. The rate stays 2 and the stored plan is
        // unchanged.
        string saved = PlayerPrefs.GetString("ad_networks_mediation");
        foreach(string plan in new[] { "6\napplovin\nnobody", "x\napplovin\napplovin", "6\napplovin" })
        {
            ads.GetNetworks(plan);
            Assert.Equal(2, ads.rate);
            Assert.Equal(saved, PlayerPrefs.GetString("ad_networks_mediation"));
        }
    }

    [Fact]
    public void ShowCountsAgainstTheRateAndRetriesBackups()
    {
        Game.Start(5);
        InterstitialManager ads = InterstitialManager.instance;
        ads.networks = new List<string> { "applovin" };
        // count is 2 after start-up, so five calls reach 7 under the default rate of 8 without
        // showing. The sixth call reaches 8, shows and resets count to 0.
        for(int i = 0; i < 5; i++) ads.Show();
        Assert.Equal(7, ads.count);
        Assert.DoesNotContain("AppLovin: showing", Game.log.ToString());
        ads.Show();
        Assert.Equal(0, ads.count);
        Assert.Contains("AppLovin: showing", Game.log.ToString());

        // AppLovin's ad is used up: the draw retries the backups it has not tried.
        Time.timeScale = 1;
        // timeScale is restored first because the applovin show paused the game. With count at the
        // rate, the used-up applovin is passed over for unityads from the backups, and count
        // resets to 0.
        ads.count = 8;
        ads.backups = new List<string> { "applovin", "unityads" };
        ads.Show();
        Assert.Equal(0, ads.count);
        Assert.Contains("Unity Ads: showing", Game.log.ToString());

        // InMobi's ad is used up until it is dismissed: nothing shows and the count stays.
        ads.connectors["inmobi"].Show();
        // With no network able to show, count rises past the rate, from 8 to 9, and is not reset.
        ads.count = 8;
        ads.networks = ads.backups = new List<string> { "inmobi" };
        ads.Show();
        Assert.Equal(9, ads.count);
    }

    [Fact]
    public void ShowDoesNothingBeforeTheSdksStartOrWhenAdsAreRemoved()
    {
        Game.Start();
        // One frame is too early for the SDKs, so Show leaves count at its start value of 2.
        InterstitialManager.instance.Show();
        Assert.Equal(2, InterstitialManager.instance.count);

        Game.Frames(4);
        // A purchase made after start-up also stops Show from counting.
        PlayerPrefs.SetInt("purchased_com.example.spinegame.removeads", 1);
        InterstitialManager.instance.Show();
        Assert.Equal(2, InterstitialManager.instance.count);
    }

    [Fact]
    public void ConnectorsPreloadCacheLoadAndReload()
    {
        Game.Start(5);
        Dictionary<string, IConnector> connectors = InterstitialManager.instance.connectors;

        Assert.True(connectors["applovin"].CanShow);
        connectors["applovin"].Show();
        // Showing the applovin ad pauses the game. The HIDDENINTER event sent to its listener
        // resumes play and makes another ad ready.
        Assert.Equal(0, Time.timeScale);
        Assert.False(connectors["applovin"].CanShow);
        GameObject.Find("ApplovinListener").SendMessage("onAppLovinEventReceived", "HIDDENINTER");
        Assert.Equal(1, Time.timeScale);
        Assert.True(connectors["applovin"].CanShow);

        BackBone.instance.playing = true;
        // While playing, a chartboost Show does not use up the cached ad. When not playing, the
        // first CanShow after a show is false and the next read is true again.
        connectors["chartboost"].Show();
        Assert.True(connectors["chartboost"].CanShow);
        BackBone.instance.playing = false;
        connectors["chartboost"].Show();
        Assert.False(connectors["chartboost"].CanShow);
        Assert.True(connectors["chartboost"].CanShow);

        IConnector inmobi = connectors["inmobi"];
        // inmobi needs a frame to load, and after a dismissal or a failed load it is not ready
        // again until the next frame.
        Game.Frames(1);
        Assert.True(inmobi.CanShow);
        inmobi.Show();
        Assert.False(inmobi.CanShow);
        InmobiAdAgent.OnDismissScreenInterstitial();
        Game.Frames(1);
        Assert.True(inmobi.CanShow);
        InmobiAdAgent.OnFailedToReceiveAdInterstitial("no fill");
        Assert.False(inmobi.CanShow);
        Game.Frames(1);
        Assert.True(inmobi.CanShow);

        Assert.True(connectors["unityads"].CanShow);
        connectors["unityads"].Show();
        Assert.Contains("Unity Ads: showing", Game.log.ToString());
    }
}
