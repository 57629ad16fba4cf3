/*
 * Starts the game once and checks what start-up sets up: BackBone on its scene object, the
 * settings, stats and unlockables, the store's product request, Game Center sign-in, and the
 * sharing message and link.
 */
using Spine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsSettingsStatsUnlockablesStoreSignInAndSharing()
    {
        Game.Start();

        Assert.Same(BackBone.instance, UnityEngine.GameObject.Find("BackBone").GetComponent<BackBone>());
        Assert.Equal("com.example.spinegame", BackBone.settings.bundle);
        Assert.True(VarManager.lookup.ContainsKey("score"));
        Assert.True(Unlockable.lookup["skins"].items[0].unlocked);
        Assert.Contains("StoreKit: asked for com.example.spinegame.removeads", Game.log.ToString());
        Assert.True(GameCenterBinding.isPlayerAuthenticated());
        Assert.Equal("I just played Spine Game!", TwitterWrapper.GetMessage());
        Assert.Equal(BackBone.settings.link, TwitterWrapper.GetLink());
    }
}
