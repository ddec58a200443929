using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Unit info in an offline Human game: build icons, placed units and minions, armor and weapon tooltips,
// the next wave tooltip, and a click on empty ground closing them
[Collection("Engine")]
public class UnitInfoTests
{
    public UnitInfoTests()
    {
        EngineLoop.Reset();
        Session.Start();
        Session.PlayOffline();
        Session.StartSinglePlayerHuman();
    }

    /// <summary>
    /// The panel is looked up by tag on every call, so each read reflects the current scene.
    /// </summary>
    static Transform Info => GameObject.FindWithTag("infoPanel").transform;
    static string Text(string path) => Info.Find(path).GetComponent<Text>().text;
    static string Sprite(string path) => Info.Find(path).GetComponent<Image>().sprite.name;
    static bool Shown(string path) => Info.Find(path).gameObject.activeSelf;

    // Presses and releases the mouse on a point of the screen where only the ground is (no panel, no unit)
    static void ClickGround()
    {
        Input.MoveMouse(new Vector3(1700f, 600f, 0f));
        Input.PressMouse(0);
        // Press and release fall in separate frames, so each is seen as its own input event.
        Session.Frame();
        Input.ReleaseMouse(0);
        Session.Frame();
    }

    [Fact]
    public void BuildIconsUnitsAndMinionsShowTheirStats()
    {
        Transform overlay = GameObject.FindWithTag("buildOverlay").transform;
        // an icon the player can afford (the footman) and the background of one he cannot (the champion)
        Session.PointerClick(overlay.Find("Panel/Icons/0").GetChild(0).gameObject);
        Assert.Equal("Footman", Text("Slots/SlotA/UnitNameText"));
        Assert.Equal("300 / 300", Text("Slots/SlotC/HealthText"));
        Assert.Equal("16 + 0", Text("Slots/SlotB/DamageText"));
        Assert.Equal("Normal", Text("Slots/SlotD/DamageTypeText"));
        Assert.Equal("normalDamage", Sprite("Slots/SlotD/DamageTypeImage"));
        Assert.Equal("Heavy", Text("Slots/SlotE/ArmorTypeText"));
        Assert.Equal("heavyArmor", Sprite("Slots/SlotE/ArmorTypeImage"));
        Assert.Equal("Attack Speed: 1", Text("Slots/SlotF/AttackSpeedText"));
        Assert.True(Shown("Slots/SlotB/DamageMeleeImage") && !Shown("Slots/SlotB/DamageRangeImage"));
        GameObject background = overlay.Find("Panel/Backgrounds/5").GetChild(0).gameObject;
        // Icon 5 does not take raycasts, so a click falls through to the background behind it.
        // That background still shows the champion and reports that he can't be afforded.
        Assert.False(overlay.Find("Panel/Icons/5").GetChild(0).GetComponent<Image>().raycastTarget);
        Assert.True(background.GetComponent<Image>().raycastTarget);
        Session.PointerClick(background);
        Assert.Equal("Champion", Text("Slots/SlotA/UnitNameText"));
        // Only the newest message is checked.
        Assert.Equal("Can not afford this mercenary", Session.Messages[Session.Messages.Count - 1]);

        // a placed footman on the map: his stats, and the build panel turns to his upgrades
        GameObject footman = Session.PlaceLegionnaire(0);
        Session.ClickAt(footman.transform.position);
        Assert.Equal("Footman", Text("Slots/SlotA/UnitNameText"));
        Assert.True(overlay.GetComponent<LegionnaireList>().updateListActive);
        Assert.Equal("Captain", overlay.Find("Panel/Icons/0").GetChild(0).GetComponent<Image>().sprite.name);

        // then the king, whose hitpoints grow: his stats are refreshed each half second from his click only, the
        // footman's refresh having stopped
        Session.Frames(0.2f);
        Camera.main.transform.position = Scenes.KingCameraPosition;
        Session.ClickAt(Scenes.KingPosition);
        string health = Text("Slots/SlotC/HealthText");
        // The button raises the king's hitpoints.
        Session.Click("HitpointsButton");
        // About 0.3 s after the click, the text still holds the value read at the click, so it is
        // not refreshed every frame.
        Session.Frames(0.3f);
        Assert.Equal(("King", health), (Text("Slots/SlotA/UnitNameText"), Text("Slots/SlotC/HealthText")));
        // About 0.5 s after the click, the half-second refresh has run and the new hitpoints show.
        Session.Frames(0.2f);
        Assert.NotEqual(health, Text("Slots/SlotC/HealthText"));
        // The camera is put back so later clicks at world positions land on the build area.
        Camera.main.transform.position = Scenes.BuildCameraPosition;

        // a minion of the first wave, clicked on its way
        Session.Click("NextWaveBtn");
        // Three seconds give the first wave time to spawn and start walking.
        Session.Frames(3f);
        BaseBehaviour goblin = CombatTests.Minions()[0];
        Session.ClickAt(goblin.transform.position);
        Assert.Equal("Goblin", Text("Slots/SlotA/UnitNameText"));
        // The goblin's current hitpoints are read live and shown as a whole number, because it may
        // already have taken damage.
        Assert.Equal((int)goblin.Hitpoint + " / 60", Text("Slots/SlotC/HealthText"));
        Assert.Equal("lightArmor", Sprite("Slots/SlotE/ArmorTypeImage"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TooltipsOpenAndAClickOnTheGroundClosesThem()
    {
        GameObject footman = Session.PlaceLegionnaire(0);
        LegionnaireList overlay = GameObject.FindWithTag("buildOverlay").GetComponent<LegionnaireList>();
        Session.ClickAt(footman.transform.position);

        // armor tooltip, closed by a click on the ground, which also takes the build panel back to the team
        Session.Click("SlotE");
        Assert.True(Shown("TooltipPanel") && Shown("TooltipPanel/HeavyTooltip") && !Shown("Slots"));
        // One ground click closes the tooltip, brings back the stats, and takes the build panel
        // back from the upgrades.
        ClickGround();
        Assert.True(!Shown("TooltipPanel") && Shown("Slots"));
        Assert.False(overlay.updateListActive);
        // weapon tooltip, closed by its close button
        Session.Click("SlotD");
        Assert.True(Shown("TooltipPanel/NormalTooltip") && !Shown("TooltipPanel/HeavyTooltip"));
        Session.Click("CloseTooltipButton");
        Assert.True(!Shown("TooltipPanel") && Shown("Slots"));
        // the unit's stats, closed by the next click on the ground
        ClickGround();
        Assert.False(Shown("Slots"));

        // next wave: eight Goblins, 60 hitpoints, 6 Normal damage, Light armor; its weapon tooltip, then the ground twice
        Session.Click("NextWaveInfoButton");
        Assert.True(Shown("NextWaveTooltip"));
        Assert.Equal("Goblin", Text("NextWaveTooltip/Row0/UnitName"));
        Assert.Equal("6", Text("NextWaveTooltip/Row1/DamageText"));
        Assert.Equal("60", Text("NextWaveTooltip/Row2/HealthText"));
        Assert.Equal("Normal", Text("NextWaveTooltip/Row3/DamageTypeText"));
        Assert.Equal("Light", Text("NextWaveTooltip/Row4/ArmorTypeText"));
        Assert.Equal("8", Text("NextWaveTooltip/Row5/MinionCountText"));
        Session.Click("WeaponTooltipButton");
        Assert.True(Shown("TooltipPanel/NormalTooltip") && !Shown("NextWaveTooltip"));
        // The first ground click closes only the weapon tooltip and returns to the next-wave
        // tooltip. The second click closes that too and takes the panel out of panel mode.
        ClickGround();
        Assert.True(!Shown("TooltipPanel") && Shown("NextWaveTooltip"));
        ClickGround();
        Assert.False(Shown("NextWaveTooltip"));
        Assert.False(Info.GetComponent<Animator>().GetBool("panelmode"));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
