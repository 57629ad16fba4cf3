/*
 * Exercises the Spine layer with scenes built in code. It covers settings read into typed fields,
 * stats stored at game over and summed over today and seven days, ShowVar's text, the sound mute
 * switch, unlockable requirements and selection, and the unlock screen's layout, paging and
 * choosing. Part and With build GameObjects piece by piece, so a component's fields can be set
 * before its object is first activated.
 */
using System;
using System.Collections.Generic;
using Spine;
using UnityEngine;
using Xunit;

public class SpineTests
{
    /// <summary>
    /// The Setting attribute names the source key, and the base constructor fills the field from
    /// the dictionary.
    /// </summary>
    class Sample : SettingsBase
    {
        [Setting("speed")] public float speed;
        public Sample(Dictionary<string, object> source) : base(source) {}
    }

    /// <summary>
    /// Makes a named GameObject and sets its active state before adding the component. It parents
    /// the object when a parent is given and returns the new component.
    /// </summary>
    static T Part<T>(string name, GameObject parent, bool active = true) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        if(parent != null) go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Adds a further component to the GameObject that already holds part.
    /// </summary>
    static T With<T>(Component part) where T : Component, new()
    {
        return part.gameObject.AddComponent<T>();
    }

    [Fact]
    public void SettingsReadTypedFieldsArraysPlatformNamesAndKeys()
    {
        Game.Start();
        Settings settings = BackBone.settings;
        Assert.Equal("com.example.spinegame.removeads", settings.removeAds);
        Assert.Equal("Rate Spine Game", settings.rateTitle);
        // Second item of the first unlockable group, whose requirement of 100 must be met within a
        // single game.
        UnlockableItem gold = settings.unlockables[0].items[1];
        Assert.Equal(new[] { "unlock/gold" }, gold.images);
        Assert.Equal(100, gold.requirements[0].requirement);
        Assert.True(gold.requirements[0].singleGame);
        // The source holds the double 1.5, and the float field still receives 1.5.
        Assert.Equal(1.5f, new Sample(new Dictionary<string, object> { { "speed", 1.5 } }).speed);
    }

    [Fact]
    public void StatsStoreAtGameOverResetAndKeepTheirFigures()
    {
        Game.Start();
        Var score = VarManager.lookup["score"];
        BackBone.score = 10;
        // A pause store adds no value; only game overs count.
        VarManager.StoreValuesPaused();
        Assert.Equal(0, score.valueCount);
        VarManager.StoreValuesGameOver();
        BackBone.score = 25;
        VarManager.StoreValuesGameOver();
        // ResetResume keeps the running score, while ResetPlay clears it.
        VarManager.ResetResume();
        Assert.Equal(25, BackBone.score);
        VarManager.ResetPlay();
        Assert.Equal(0, BackBone.score);
        DateTime yesterday = DateTime.Now.AddDays(-1);
        // Yesterday's keys are written by hand with a total of 5 and a highest of 40, but no
        // count.
        PlayerPrefs.SetInt("var_score_total_" + yesterday.Year + "_" + yesterday.DayOfYear, 5);
        PlayerPrefs.SetInt("var_score_highest_" + yesterday.Year + "_" + yesterday.DayOfYear, 40);

        // Clearing and re-initializing makes the stats load back from PlayerPrefs.
        VarManager.initialized = false;
        VarManager.lookup.Clear();
        VarManager.Initialize();
        score = VarManager.lookup["score"];
        // The two game overs of 10 then 25 give last 25, prev 10, total 35, count 2, highest 25
        // and average 35 / 2 = 17.5, and today's figures match. Over seven days the total is 35 +
        // 5 = 40 and the highest is max(25, 40) = 40. The count stays 2 because yesterday stored
        // none, so the average is 40 / 2 = 20.
        Assert.Equal(new[] { 25, 10, 35, 2, 25 }, new[] { score.lastValue, score.prevValue, score.totalValue, score.valueCount, score.highestValue });
        Assert.Equal(17.5f, score.averageValue);
        Assert.Equal(new[] { 35, 2, 25 }, new[] { score.totalValueToday, score.valueCountToday, score.highestValueToday });
        Assert.Equal(new[] { 40, 40, 2 }, new[] { score.totalValue7Days, score.highestValue7Days, score.valueCount7Days });
        Assert.Equal(20, score.averageValue7Days);
    }

    [Fact]
    public void ShowVarWritesItsModeAndCountsUpWithLerp()
    {
        Game.Start();
        // Scores 10, 10 and 11 give prev 10, an average of 31 / 3 ≈ 10.33 and a seven-day total of
        // 31. With decimals off the average shows as 10, and the whole-number total shows no
        // fraction.
        foreach(int value in new[] { 10, 10, 11 })
        {
            BackBone.score = value;
            VarManager.StoreValuesGameOver();
        }
        var expected = new Dictionary<ShowVar.Mode, string> { { ShowVar.Mode.PREV, "Score 10" }, { ShowVar.Mode.AVERAGE, "Score 10" }, { ShowVar.Mode.TOTAL_7DAYS, "Score 31" } };
        foreach(var pair in expected)
        {
            // Each text is built inactive, so var, prefix and mode are set before activation
            // writes the text.
            ShowVar show = With<ShowVar>(Part<TextMesh>("Text", null, false));
            show.var = "score";
            show.prefix = "Score ";
            show.mode = pair.Key;
            show.decimals = pair.Key == ShowVar.Mode.TOTAL_7DAYS;
            show.gc.SetActive(true);
            Assert.Equal(pair.Value, show.txt.text);
        }

        ShowVar counter = With<ShowVar>(Part<TextMesh>("Text", null, false));
        counter.var = "score";
        counter.mode = ShowVar.Mode.AVERAGE;
        // With lerp the text starts at 0, and one 0.05-second frame moves it about half way toward
        // 10.33.
        counter.decimals = counter.lerp = true;
        counter.gc.SetActive(true);
        Assert.Equal("0", counter.txt.text);
        Game.Frames(1, 0.05f);
        Assert.Equal("5.165", counter.txt.text);
    }

    [Fact]
    public void SfxMutesEverySoundAndIsStored()
    {
        Game.Start();
        // The sound is switched on, off and on again before muting, and it still ends muted.
        Sfx first = With<Sfx>(Part<AudioSource>("Sound", null, false));
        first.gc.SetActive(true);
        first.gc.SetActive(false);
        first.gc.SetActive(true);
        // The static flag mutes live sources and stores 1 under sfx_muted, and a source activated
        // later starts muted too.
        Sfx.muted = true;
        Assert.True(first.ac.mute);
        Assert.Equal(1, PlayerPrefs.GetInt("sfx_muted"));
        Sfx later = With<Sfx>(Part<AudioSource>("Sound", null, false));
        later.gc.SetActive(true);
        Assert.True(later.ac.mute);
    }

    [Fact]
    public void UnlockablesCheckRequirementsAndKeepOnlyAnUnlockedSelection()
    {
        Game.Start();
        // Only the first skin starts unlocked.
        Unlockable skins = Unlockable.lookup["skins"];
        Assert.Equal(new[] { true, false, false }, Array.ConvertAll(skins.items, i => i.unlocked));
        // The badge is cleared so that a new unlock can be seen setting it back to 1.
        PlayerPrefs.SetInt("badge_unlockable_skins", 0);

        // A missions requirement met at index 3 unlocks the third skin. A score of 100 at game
        // over meets the second skin's single-game requirement of 100.
        Mission.index = 3;
        Unlockable.CheckAll();
        Assert.True(skins.items[2].unlocked);
        Assert.Equal(1, PlayerPrefs.GetInt("badge_unlockable_skins"));
        BackBone.score = 100;
        VarManager.StoreValuesGameOver();
        Unlockable.CheckAll();
        Assert.True(skins.items[1].unlocked);

        // With Mission.index at 3 and a requirement of 3, the signs that allow equality hold, and
        // the strict and not-equal ones do not.
        foreach(var sign in new Dictionary<string, bool> { { ">=", true }, { "==", true }, { ">", false }, { "<", false }, { "<=", true }, { "!=", false } })
            Assert.Equal(sign.Value, new UnlockableRequirement(new Dictionary<string, object> { { "special", "missions" }, { "sign", sign.Key }, { "requirement", 3L } }).fullFilled);

        // Once the second skin is locked again, choosing it leaves the stored selection at 2, the
        // last unlocked choice.
        skins.selected = 2;
        skins.items[1].unlocked = false;
        skins.selected = 1;
        Assert.Same(skins.items[1], skins.current);
        Assert.Equal(2, PlayerPrefs.GetInt("unlockable_selection_0"));
    }

    [Fact]
    public void UnlockScreenLaysOutScrollsChoosesAndGoesBack()
    {
        Game.Start();
        // The menu holds an UnlockImage that switches to the chosen skin when enabled. The screen
        // gets a container with 5 units per page, an item template with text, lock, markers, image
        // and button, and a Choose button with its text.
        Screen menu = Part<Screen>("Menu", null);
        UnlockImage chosen = With<UnlockImage>(Part<SpriteRenderer>("Chosen", menu.gc));
        chosen.type = "skins";
        chosen.switchOnEnable = true;
        UnlockScreen screen = Part<UnlockScreen>("UnlockScreen", null, false);
        screen.type = "skins";
        screen.container = Part<PageScroller>("Container", screen.gc);
        screen.container.pageSize = 5;
        UnlockItem template = screen.template = Part<UnlockItem>("Item", screen.gc);
        template.requirement = "points";
        template.text = With<BaseClass>(Part<TextMesh>("Text", template.gc));
        template.lockSprite = Part<BaseClass>("Lock", template.gc);
        template.activeWhenSelected = Part<BaseClass>("Selected", template.gc);
        template.activeWhenUnlocked = Part<BaseClass>("Unlocked", template.gc);
        template.images = new[] { With<UnlockImage>(Part<SpriteRenderer>("Image", template.gc)) };
        template.button = Part<Button>("Button", template.gc);
        template.button.actions = new[] { new Button.ButtonAction { action = "ScreenAction", parameter = "Click,0" } };
        screen.btn = With<Button>(With<ColorFollower>(With<BoxCollider2D>(Part<SpriteRenderer>("Choose", screen.gc))));
        screen.btn.actions = new[] { new Button.ButtonAction { action = "ScreenAction", parameter = "Select" } };
        screen.btnText = With<ColorFollower>(Part<TextMesh>("ChooseText", screen.gc));
        // Showing the menu first gives the unlock screen a screen to go back to.
        BackBone.instance.Show(menu);

        BackBone.instance.Show(screen);
        Assert.False(menu.gc.activeSelf);
        // Opening the screen hides the menu and clears the unlock badge.
        Assert.Equal(0, PlayerPrefs.GetInt("badge_unlockable_skins"));
        // The screen makes one item per skin, spaced one page size of 5 apart, and the template's
        // own button keeps its 'Click,0' parameter.
        Assert.Equal(new[] { 0f, 5, 10 }, Array.ConvertAll(screen.items, i => i.tc.position.x));
        Assert.Equal("Classic", screen.items[0].text.txt.text);
        Assert.Equal("unlock/classic", screen.items[0].images[0].sc.sprite.name);
        Assert.Equal("100 points", screen.items[1].text.txt.text);
        Assert.True(screen.items[1].lockSprite.gc.activeSelf);
        Assert.Equal("Click,0", template.button.actions[0].parameter);

        // Clicking the locked second item pages to it, and the Choose button is disabled and faded
        // to alpha 0.3. Leaving then keeps the selection at 0.
        screen.items[1].button.SendMessage("OnMouseUpAsButton");
        Game.Frames(2);
        Assert.Equal(1, screen.container.page);
        Assert.False(screen.btn.cc2d.enabled);
        Assert.Equal(0.3f, screen.btn.sc.color.a);
        screen.SendMessage("Exit");
        Assert.Same(menu, BackBone.instance.screen);
        Assert.Equal(0, Unlockable.lookup["skins"].selected);

        // After the third skin unlocks, reopening the screen adds no items: the container still
        // has 3 children.
        Mission.index = 3;
        Unlockable.CheckAll();
        BackBone.instance.Show(screen);
        Assert.Equal(3, screen.container.tc.children.Count);
        // A 12-unit leftward drag ends on the third item, which becomes selected and enables
        // Choose again.
        Input.mousePosition = new Vector3(0, 0, 0);
        screen.container.SendMessage("OnMouseDown");
        Input.mousePosition = new Vector3(-12, 0, 0);
        screen.container.SendMessage("OnMouseDrag");
        screen.container.SendMessage("OnMouseUp");
        Game.Frames(1);
        Assert.Equal(2, Unlockable.lookup["skins"].selected);
        Assert.True(screen.btn.cc2d.enabled);

        // Clicking the selected item chooses it. The screen returns to the menu, stores selection
        // 2, and the menu image shows the star skin.
        screen.items[2].button.SendMessage("OnMouseUpAsButton");
        Assert.Same(menu, BackBone.instance.screen);
        Assert.Equal(2, PlayerPrefs.GetInt("unlockable_selection_0"));
        Assert.Equal("unlock/star", chosen.sc.sprite.name);
    }
}
