/*
 * Checks the platform wrappers through the Game harness, using static switches on the bindings.
 * StoreKitBinding.pays decides whether a purchase succeeds, and GameCenterBinding.signInFails
 * decides whether sign-in works. EtceteraManager.alertButtonClickedEvent plays the tap of an alert
 * button, matched by its label. Outcomes are read from callbacks, BackBone's static flags and the
 * captured log.
 */
using Spine;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    const string RemoveAds = "com.example.spinegame.removeads";

    [Fact]
    public void PurchaseTellsTheOutcomeAndAPaidRemoveAdsSwitchesAdsOff()
    {
        Game.Start();
        string product = "";
        bool success = true;
        // Without pays set, the callback gets a null product and false, and ads stay on.
        BillingWrapper.Purchase(RemoveAds, false, (p, ok) => { product = p; success = ok; });
        Assert.Null(product);
        Assert.False(success);
        Assert.False(BackBone.adsDisabled);

        StoreKitBinding.pays = true;
        BillingWrapper.Purchase(RemoveAds, false, (p, ok) => { product = p; success = ok; });
        Assert.Equal(RemoveAds, product);
        Assert.True(success);
        Assert.True(BackBone.adsDisabled);
        // The banner hides on the frame after the purchase.
        Game.Frames(1);
        Assert.False(BannerManager.banner.visible);

        product = null;
        // Restore reports the bought product through a callback of the same shape.
        BillingWrapper.Restore((p, ok) => product = p);
        Assert.Equal(RemoveAds, product);
    }

    [Fact]
    public void AlertsCallBackWithTheTappedButton()
    {
        Game.Start();
        int tapped = -1;
        DialogWrapper.Confirm("Quit?", "Sure?", "Yes", "No", i => tapped = i);
        Assert.Contains("[Yes] [No]", Game.log.ToString());
        // A label that is not on the alert is ignored. A matching label calls back with its button
        // index: 'No' is 1 here, and a lone 'OK' is 0.
        EtceteraManager.alertButtonClickedEvent("Maybe");
        Assert.Equal(-1, tapped);
        EtceteraManager.alertButtonClickedEvent("No");
        Assert.Equal(1, tapped);

        DialogWrapper.Alert("Done", "Saved", "OK", i => tapped = i);
        EtceteraManager.alertButtonClickedEvent("OK");
        Assert.Equal(0, tapped);
    }

    [Fact]
    public void RatePromptOnThe15thCallOfTheDayFrom50OnAndAt500()
    {
        Game.Start(5);
        // Calls 1 to 63 all answer no, and only the 14 calls from the 50th on count toward today's
        // tally. The 64th call is then the 15th of the day and prompts, and the 65th does not.
        for(int i = 1; i < 64; i++) Assert.False(DialogWrapper.RatePopup());
        Assert.Equal(14, DialogWrapper.rateCountToday);
        Assert.True(DialogWrapper.RatePopup());
        Assert.Contains("alert: Rate Spine Game: If you enjoy Spine Game", Game.log.ToString());
        Assert.False(DialogWrapper.RatePopup());

        // At 499 the next call is the 500th: it prompts and resets rateCount to 0.
        DialogWrapper.rateCount = 499;
        Assert.True(DialogWrapper.RatePopup());
        Assert.Equal(0, DialogWrapper.rateCount);

        // The prompt comes before the ad and the ad count.
        DialogWrapper.rateCount = 499;
        // count was 2 after start-up and stays 2, because the prompt takes the place of the ad and
        // its count.
        InterstitialManager.instance.Show();
        Assert.Equal(2, InterstitialManager.instance.count);

        // These taps answer the prompt opened by Show. 'Later' changes nothing, while 'Rate now'
        // marks the game rated, opens the settings link and stops all later prompts.
        EtceteraManager.alertButtonClickedEvent("Later");
        Assert.False(BackBone.rated);
        EtceteraManager.alertButtonClickedEvent("Rate now");
        Assert.True(BackBone.rated);
        Assert.Contains("open " + BackBone.settings.link, Game.log.ToString());
        DialogWrapper.rateCount = 499;
        Assert.False(DialogWrapper.RatePopup());
    }

    [Fact]
    public void RatePromptStopsForGoodOnDontShow()
    {
        Game.Start();
        DialogWrapper.rateCount = 499;
        Assert.True(DialogWrapper.RatePopup());
        // dontRate blocks even the prompt on the 500th call.
        EtceteraManager.alertButtonClickedEvent("Don't ask again");
        Assert.True(DialogWrapper.dontRate);
        DialogWrapper.rateCount = 499;
        Assert.False(DialogWrapper.RatePopup());
    }

    [Fact]
    public void GameCenterViewsAfterASignInAndReportsOnlyWhenSignedIn()
    {
        Game.Reset();
        // Sign-in must fail from start-up, so the switch is set between Reset and a non-fresh
        // Start.
        GameCenterBinding.signInFails = true;
        Game.Start(1, false);
        // While signed out, views and reports log nothing and UnlockAchievement returns false.
        GameServicesWrapper.ShowLeaderboard("best");
        GameServicesWrapper.ReportScore("best", 12);
        Assert.False(GameServicesWrapper.UnlockAchievement("first"));
        Assert.DoesNotContain("Game Center: score", Game.log.ToString());

        GameCenterBinding.signInFails = false;
        // Opening the leaderboards retries the sign-in first, and the earlier request for 'best'
        // is not replayed.
        GameServicesWrapper.ShowLeaderboards();
        Assert.Contains("Game Center: player signed in", Game.log.ToString());
        Assert.Contains("Game Center: Leaderboards", Game.log.ToString());
        Assert.DoesNotContain("Game Center: leaderboard best", Game.log.ToString());
        GameServicesWrapper.ShowAchievements();
        GameServicesWrapper.ReportScore("best", 12);
        Assert.True(GameServicesWrapper.UnlockAchievement("first"));
        Assert.Contains("Game Center: achievements", Game.log.ToString());
        Assert.Contains("Game Center: score 12 on best", Game.log.ToString());
        Assert.Contains("Game Center: achievement first 100%", Game.log.ToString());
    }

    [Fact]
    public void ScoreImageDrawsLastAndBestOnACopy()
    {
        ImageComposer composer = Game.Start();
        Texture2D seven = new Texture2D(25, 40);
        Color red = new Color(1, 0, 0);
        seven.SetPixels(0, 0, 1, 1, new[] { red });
        // Only digit 7 gets a 25x40 texture with one red pixel at its corner, so red marks where a
        // 7 is drawn.
        composer.digits[7].texture = seven;
        BackBone.score = 7;
        // Three game overs with 7, 77 and 7 leave the last score at 7 and the best at 77.
        VarManager.StoreValuesGameOver();
        BackBone.score = 77;
        VarManager.StoreValuesGameOver();
        BackBone.score = 7;
        VarManager.StoreValuesGameOver();

        Texture2D image = composer.GetImage();
        // The last score's 7 lands at x 215 and the best's two 7s at 540 and 565, one digit width
        // of 25 apart. x 241 holds nothing, and the original texture stays blank, so the digits
        // are drawn on a copy.
        Assert.Equal(red, image.GetPixels(215, 50, 1, 1)[0]);
        Assert.Equal(red, image.GetPixels(540, 50, 1, 1)[0]);
        Assert.Equal(red, image.GetPixels(565, 50, 1, 1)[0]);
        Assert.Equal(new Color(), image.GetPixels(241, 50, 1, 1)[0]);
        Assert.Equal(new Color(), composer.original.GetPixels(215, 50, 1, 1)[0]);
    }

    [Fact]
    public void ShareButtonTweetsMessageLinkAndScoreImage()
    {
        Game.Start();
        // The tweet carries the message, the settings link and the 640x120 score image.
        Button share = new GameObject("Share").AddComponent<Button>();
        share.actions = new[] { new Button.ButtonAction { action = "TweetAction" } };
        share.SendMessage("OnMouseUpAsButton");
        Assert.Contains("tweet: I just played Spine Game! " + BackBone.settings.link + " with a 640x120 image", Game.log.ToString());
    }
}
