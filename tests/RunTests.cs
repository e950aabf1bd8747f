/*
 * Tests that launch the game through GameRun and check the splash, the menus, a run through the
 * tunnel, pause, tutorials, effects and several game components, reading both the printed screen
 * tree and engine objects. Helpers parse that screen: Distance reads the HUD number, Part cuts out
 * an object's subtree by indentation, and WaitFor runs frames in quarter-second steps until a text
 * appears. Angle and Turn measure steering as the signed change of the player root's z rotation.
 * Tests run one after another, since GameRun's assembly attribute disables parallel runs and each
 * launch resets the engine and the game's statics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AmplifyBloom;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.TunnelRush;
using Xunit;

public class RunTests
{
    /// <summary>
    /// Takes the text between the first pair of quotes of the Distance line and drops the trailing
    /// m, so Distance "123m" gives 123; it throws if the line is missing or not a whole number.
    /// </summary>
    static int Distance(GameRun g) { return int.Parse(g.Line("Distance").Split('"')[1].TrimEnd('m')); }

    // The part of the screen under one object (its line and the deeper-indented lines after it).
    static string Part(GameRun g, string name)
    {
        var lines = g.Show().Split('\n').SkipWhile(l => l.Trim() != name).ToList();
        // The first line must equal the name once trimmed, and its leading whitespace sets the
        // depth; following lines belong to the part only while they are indented deeper. An absent
        // name leaves the list empty and gives an empty string.
        int depth = lines.Count == 0 ? 0 : lines[0].Length - lines[0].TrimStart().Length;
        return string.Join("\n", lines.Take(1).Concat(lines.Skip(1).TakeWhile(l => l.Length - l.TrimStart().Length > depth)));
    }

    static float Angle() { return GameRun.Find<PositionInTunnel>().transform.rotation.eulerAngles.z; }

    /// <summary>
    /// Signed shortest difference of two angles, in degrees from -180 to 180: from 350 to 10 gives
    /// (10 - 350 + 540) % 360 - 180 = 20. The added 540 keeps the left operand of % positive.
    /// </summary>
    static float Turn(float from, float to) { return (to - from + 540f) % 360f - 180f; }

    // Runs frames until the screen shows the text (or the time is up).
    static bool WaitFor(GameRun g, string text, float seconds)
    {
        // The screen is checked before each wait and once after the last, so text already shown
        // returns at once; 30 seconds means at most 120 waits.
        for (float t = 0; t < seconds; t += 0.25f)
        {
            if (g.Show().Contains(text)) return true;
            g.Do("wait 0.25");
        }
        return g.Show().Contains(text);
    }

    /// <summary>
    /// Blocks alive at the call; one destroyed later compares equal to null through Unity's
    /// overloaded ==, which PlayARun uses to see blocks removed.
    /// </summary>
    static List<LevelBlock> Blocks() { return UnityEngine.Object.FindObjectsOfType<LevelBlock>().ToList(); }

    [Fact]
    public void Launch()
    {
        // No 4-second wait, so the loading steps can be checked from the first frame.
        var g = new GameRun(wait: false);
        // The width is 1080 at launch, and by 90% loading, still in the splash scene, the screen
        // is 405 by 720; 0.3 s later the game scene has replaced the splash.
        Assert.Equal(1080, Screen.width);
        Assert.Contains("Loading 0%", g.Show());
        g.Do("wait 2.4");
        Assert.Equal("Splash", Host.SceneName);
        Assert.Contains("Loading 90%", g.Show());
        Assert.Equal(405, Screen.width);
        Assert.Equal(720, Screen.height);
        g.Do("wait 0.3");
        Assert.Equal(GameScene.Name, Host.SceneName);
        Assert.DoesNotContain("SplashLoading", g.Show());
        Assert.Contains("PlayButton", g.Show());
    }

    [Fact]
    public void MainMenu()
    {
        var g = new GameRun(wait: false);
        // At 2.7 s the fade over the menu is still on; the global _ZOffset is sampled here so that
        // its later rise shows it is animated.
        g.Do("wait 2.7");
        Assert.Contains("ScreenFade", g.Show());
        float z = Shader.GetGlobalFloat("_ZOffset");
        g.Do("wait 1.3");
        string screen = g.Show();
        Assert.DoesNotContain("ScreenFade", screen);
        Assert.Contains("PlayButton [button]", screen);
        // These are the amounts with no saved PlayerPrefs.
        Assert.Equal("SpacegemsText \"20\"", g.Line("SpacegemsText"));
        Assert.Equal("GoldText \"250\"", g.Line("GoldText"));
        Assert.Equal("LifesText \"10\"", g.Line("LifesText"));
        Assert.Equal("BatteryFull", GameObject.Find("Battery").GetComponent<Image>().sprite.name);
        Assert.True(Shader.GetGlobalFloat("_ZOffset") > z);
    }

    [Fact]
    public void ChooseAMode()
    {
        var g = GameRun.Launch(() => PlayerPrefs.SetFloat("GyroModeRecordDistance", 321.5f));
        string menu = g.Show();
        // The Left mode unlocks at 5000 all-time metres, shown with a space between thousands; the
        // saved gyro record is printed with one decimal.
        Assert.Contains("LockText \"Unlocks in <color=#3EFF00FF>5 000</color> meters\"", menu);
        Assert.Contains("Record \"Record: <color=#3EFF00FF>321.5m</color>\"", menu);
        var gyro = GameObject.Find("GyroModeButton").transform;
        Assert.False(gyro.Find("Desc").gameObject.activeSelf);

        // Only 0.1 s after the tap, the button is still mid scale change and a click sound from
        // the pool's Button entry is playing.
        g.Do("tap GyroModeButton", "wait 0.1");
        Assert.NotEqual(Vector3.one, gyro.localScale);
        Assert.Contains(GameObject.Find("PoolsManager").transform.Find("Button").GetComponentsInChildren<AudioSource>(), a => a.isPlaying);
        Assert.Same(GameManager.Gyromode, GameManager.CurrentMode);
        Assert.True(gyro.Find("Desc").gameObject.activeSelf);
        Assert.False(GameObject.Find("TouchModeButton").transform.Find("Desc").gameObject.activeSelf);
        // The Left mode's button stays disabled because, with no all-time distance saved, that
        // mode is still locked.
        Assert.Contains("LeftModeButton [button, disabled]", g.Show());

        g.Do("tap PlayButton", "wait 1");
        // Part limits these checks to the start menu's subtree, since the mode menu has Record and
        // Desc lines too.
        string start = Part(g, "StartMenu");
        Assert.Contains("ModeName \"Gyro Mode\"", start);
        Assert.Contains("Record \"Personal best: <color=#3EFF00FF>321.5m</color>\"", start);
        Assert.Contains("Desc \"" + GameManager.Gyromode.description + "\"", start);
        Assert.Equal("GyroMode", GameObject.Find("Image_GameMode").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void PlayARun()
    {
        // A saved record of 150 m shows in the HUD with one decimal; NEW RECORD must be absent at
        // first and appear once the run passes it.
        var g = GameRun.Launch(() => PlayerPrefs.SetFloat("TouchModeRecordDistance", 150f));
        g.Play();
        string hud = g.Show();
        Assert.Contains("Record \"Record: 150.0m\"", hud);
        Assert.Contains("Speed \"Speed: ", hud);
        Assert.Contains("LeftArrow", hud);
        Assert.Contains("RightArrow", hud);
        int d1 = Distance(g);
        var blocks = Blocks();

        // With no input the player root keeps its angle; holding the left zone must turn it more
        // than 5 degrees negative and the right zone more than 5 positive, with Turn handling the
        // wrap at 360.
        float a0 = Angle();
        g.Do("wait 0.5");
        Assert.Equal(a0, Angle());
        g.Do("press LeftZone", "wait 0.5", "release LeftZone");
        float a1 = Angle();
        Assert.True(Turn(a0, a1) < -5f);
        g.Do("press RightZone", "wait 0.5", "release RightZone");
        Assert.True(Turn(a1, Angle()) > 5f);
        Assert.DoesNotContain("NEW RECORD!", g.Show());

        g.Do("wait 1.5");
        Assert.Contains("InfoText \"NEW RECORD!\"", g.Show());
        Assert.True(Distance(g) > d1);
        // Blocks left behind are destroyed, so some compare to null, and new ones are generated
        // ahead.
        Assert.Contains(blocks, b => b == null);
        Assert.Contains(Blocks(), b => !blocks.Contains(b));

        // Past the obstacles to the section break.
        var player = GameRun.Find<PlayerControl>();
        // Invincibility keeps the run alive past the obstacles, so the later sections and their
        // speed-ups are reached.
        player.isInvincible = true;
        Assert.True(WaitFor(g, "InfoText \"Speed up!\"", 30f));
        // Each of the next section breaks raises the speed once.
        var rises = new List<double>();
        // Samples every 0.1 s for at most 90 s and records the ratio of each change in
        // SpeedMultiplier rounded to three decimals; each of the three rises must be 1.1, for
        // example from 1.21 to 1.331.
        for (int i = 0; i < 900 && rises.Count < 3; i++)
        {
            float m = player.SpeedMultiplier;
            g.Do("wait 0.1");
            if (player.SpeedMultiplier != m) rises.Add(Math.Round(player.SpeedMultiplier / m, 3));
        }
        Assert.Equal(new[] { 1.1, 1.1, 1.1 }, rises);
    }

    [Fact]
    public void Tunnel_HasNoLaneFreeOfObstacles()
    {
        var g = GameRun.Launch();
        g.Play();
        // Turned half a slot off the 45-degree grid and given no input, the player must still
        // crash within 600 steps of 0.1 s.
        GameRun.Find<PositionInTunnel>().transform.rotation = Quaternion.Euler(0f, 0f, 22.5f);   // between two 45° slots
        for (int i = 0; i < 600 && GameManager.CurrentState != GameManager.GameState.Dead; i++) g.Do("wait 0.1");
        Assert.Equal(GameManager.GameState.Dead, GameManager.CurrentState);
    }

    [Fact]
    public void Pause()
    {
        var g = GameRun.Launch();
        g.Play();
        // The Cancel key pauses with the time scale at 0, which stops both the distance and the
        // beat-driven bloom.
        g.Do("key Cancel", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("PauseText \"PAUSED\"", g.Show());
        int d = Distance(g);
        var bloom = GameRun.Find<AmplifyBloomEffect>();
        // Bloom is forced down to the beat detector's minimum; a beat handled during the pause
        // would have raised it.
        float low = bloom.OverallIntensity = GameRun.Find<CustomBeatDetection>().minBloom;
        g.Do("wait 1");
        Assert.Equal(d, Distance(g));
        Assert.Equal(low, bloom.OverallIntensity);   // no beat while paused
        g.Do("tap ResumeButton", "wait 1");
        Assert.DoesNotContain("PauseMenu", g.Show());
        Assert.True(Distance(g) > d);
    }

    [Fact]
    public void Tutorials()
    {
        // The constructor is used instead of Launch, so the power-up tutorial is not marked done;
        // 5000 all-time metres unlock the Left mode, so its button can be tapped to dismiss the
        // mode tutorial.
        var g = new GameRun(() => PlayerPrefs.SetInt("AllTimeTotalDistance", 5000));
        Assert.Contains("TutoGameModesText", g.Show());
        g.Do("tap LeftModeButton", "wait 0.5");
        Assert.DoesNotContain("TutoGameModesText", g.Show());
        Assert.Equal(1, PlayerPrefs.GetInt("TutoGameModes"));

        g.Do("tap PlayButton", "wait 1", "tap StartButton", "wait 6");
        Assert.Contains("TutoPowerUpsText", g.Show());
        // While the power-up tutorial is open the distance does not change.
        int d = Distance(g);
        g.Do("wait 1");
        Assert.Equal(d, Distance(g));
        g.Do("tap TutoPowerUpsOk", "wait 1");
        Assert.DoesNotContain("TutoPowerUpsText", g.Show());
        Assert.Equal(1, PlayerPrefs.GetInt("TutoPowerUps"));

        // The leaderboard tutorial waits for the main menu: it is absent on the restart menu,
        // shown after Home and dismissed by WeeklyButton.
        Assert.True(WaitFor(g, "RestartButton", 30f));
        Assert.DoesNotContain("TutoLeaderboardsText", g.Show());
        g.Do("tap HomeButton", "wait 2");
        Assert.Contains("TutoLeaderboardsText", g.Show());
        g.Do("tap WeeklyButton", "wait 0.5");
        Assert.DoesNotContain("TutoLeaderboardsText", g.Show());
        Assert.Equal(1, PlayerPrefs.GetInt("TutoLeaderboards"));

        // The relaunch reads back the prefs saved on quit, so the game-mode tutorial stays done.
        g = GameRun.Relaunch();
        Assert.DoesNotContain("TutoGameModesText", g.Show());
    }

    [Fact]
    public void VisualEffectsAndSmallParts()
    {
        // With Low quality saved, the Low preset applies: 3 downsamples, bloom from 4.5 to 6.5 and
        // a base starburst of 10, with the lens starburst strength at most that base.
        var g = GameRun.Launch(() => PlayerPrefs.SetInt("BloomQuality", (int)BloomManager.BloomQualities.Low));
        var bloom = GameRun.Find<AmplifyBloomEffect>();
        var cbd = GameRun.Find<CustomBeatDetection>();
        Assert.True(bloom.enabled);
        Assert.Equal(3, bloom.BloomDownsampleCount);
        Assert.Equal(4.5f, cbd.minBloom);
        Assert.Equal(6.5f, cbd.maxBloom);
        Assert.Equal(10f, GameManager.instance.baseStarburst);
        Assert.InRange(bloom.LensStarburstStrength, 9f, 10f);
        // Beats of the music: each energy peak raises the bloom to the preset's top, then it decays; a kick changes the colour.
        Color emission = Shader.GetGlobalColor("_EmissionColor");
        var seen = new List<float> { bloom.OverallIntensity };
        for (int i = 0; i < 30; i++) { g.Do("wait 0.03"); seen.Add(bloom.OverallIntensity); }   // a second, frame by frame
        // A rise is a sample above the one before; at 120 bpm, a beat every 0.5 s, the 0.9 s
        // sampled holds one or two.
        Assert.InRange(Enumerable.Range(1, 30).Count(i => seen[i] > seen[i - 1]), 1, 2);      // 120 bpm
        // The peak comes within 0.2 of maxBloom, and the lowest sample is at least 1 below it,
        // which shows the decay between beats.
        Assert.InRange(seen.Max(), cbd.maxBloom - 0.2f, cbd.maxBloom);
        Assert.InRange(seen.Min(), cbd.minBloom, cbd.maxBloom - 1f);
        Assert.NotEqual(emission, Shader.GetGlobalColor("_EmissionColor"));
        // The scene's light takes the same colour as the global emission.
        Assert.Equal(Shader.GetGlobalColor("_EmissionColor"), GameRun.Find<Light>().color);

        g.Do("tap ShopButton", "wait 1");
        // With the store stub the shop offers RetryStoreButton and no RestorePurchases.
        Assert.Contains("RetryStoreButton", g.Show());
        Assert.DoesNotContain("RestorePurchases", g.Show());
        g.Do("tap ShopCloseButton", "wait 1", "tap OptionsButton", "wait 1", "tap CreditsButton", "tap CreditsLink");
        // The credits link opens its component's url through the host, which records every opened
        // url.
        Assert.Equal(GameRun.Find<ClickableLinkUrl>().url, Host.OpenedUrls.Last());
        g.Do("tap CreditsCloseButton", "tap OptionsCloseButton", "wait 1");

        int logins = 0;
        // A tap on the refresh button raises the PlayFab login event once, counted by this
        // listener.
        EventsManager.AddListner(EventsManager.Events.PlayFabLoggedIn, () => logins++);
        g.Do("tap LbRefreshButton");
        Assert.Equal(1, logins);

        g.Do("tap PlayButton", "wait 1");
        Assert.NotEqual("Tip \"\"", g.Line("Tip"));
        // Gif recording starts with the run, reset once, and stops at the crash.
        Assert.False(AppAdvisory.VSGIF.Record.IsRecording);
        g.Do("tap StartButton", "wait 1.5");
        Assert.True(AppAdvisory.VSGIF.Record.IsRecording);
        Assert.Equal(1, AppAdvisory.VSGIF.Record.Resets);
        Assert.True(WaitFor(g, "RestartButton", 30f));
        Assert.False(AppAdvisory.VSGIF.Record.IsRecording);

        // On the next main menu the special offer pulses in size.
        g.Do("tap HomeButton", "wait 2");
        // The special offer's scale differs between two samples 0.3 s apart and stays within 1 to
        // 1.2.
        var offer = GameObject.Find("SpecialOfferButton").transform;
        float s1 = offer.localScale.x;
        g.Do("wait 0.3");
        Assert.NotEqual(s1, offer.localScale.x);
        Assert.InRange(offer.localScale.x, 1f, 1.2f);

        var numbers = Enumerable.Range(0, 20).ToArray();
        // RandomExtensions is looked up by name in the game's assembly; Shuffle with a seeded
        // generator must change the order yet keep every number.
        var shuffle = typeof(BloomManager).Assembly.GetType("RandomExtensions").GetMethod("Shuffle").MakeGenericMethod(typeof(int));
        shuffle.Invoke(null, new object[] { new System.Random(1), numbers });
        Assert.NotEqual(Enumerable.Range(0, 20), numbers);
        Assert.Equal(Enumerable.Range(0, 20), numbers.OrderBy(n => n));

        var parent = new GameObject("Parent").transform;
        var children = Enumerable.Range(0, 3).Select(i => new GameObject("Child" + i)).ToList();
        children.ForEach(c => c.transform.SetParent(parent));
        // childCount is already 0, while the children, destroyed by Unity at the end of the frame,
        // compare to null only after a frame has run.
        parent.DestroyChildren();
        Assert.Equal(0, parent.childCount);
        g.Do("wait 0.1");
        Assert.All(children, c => Assert.True(c == null));
    }

    [Fact]
    public void LevelSection_FixedFirstAndLastBlocks()
    {
        GameRun.Launch();
        foreach (string name in new[] { "Section_Warmup", "Section_Obstacles", "Section_Outside" })
        {
            // Each section is generated to completion with 10000 as the argument; GenerateBlock's
            // clone names start with the prefab's name, which the checks below rely on.
            var s = GameObject.Find(name).GetComponent<LevelSection>();
            s.StartSection();
            var made = new List<LevelBlock>();
            while (!s.IsSectionCompleted()) made.Add(s.GenerateBlock(10000f));
            var fixedOnes = new[] { s.firstBlock, s.lastBlock }.Where(b => b != null).Select(b => b.name).ToList();
            Assert.Equal((int)s.sectionLength, made.Count);
            if (s.firstBlock != null) Assert.StartsWith(s.firstBlock.name, made.First().name);
            if (s.lastBlock != null) Assert.StartsWith(s.lastBlock.name, made.Last().name);
            // Skips the first block when it is fixed and takes the count minus the fixed ones, so
            // both ends are excluded: with 10 made and both fixed, blocks 1 to 8 remain.
            var middle = made.Skip(s.firstBlock != null ? 1 : 0).Take(made.Count - fixedOnes.Count).ToList();
            Assert.All(middle, b => Assert.DoesNotContain(fixedOnes, f => b.name.StartsWith(f)));
            Assert.All(middle, b => Assert.Contains(s.blocks, p => b.name.StartsWith(p.name)));
            // The generated blocks are destroyed so the next section starts without them.
            made.ForEach(b => UnityEngine.Object.Destroy(b.gameObject));
        }
    }

    [Fact]
    public void GameModeButton_LockTextFromAllTimeDistance()
    {
        GameRun.Launch();
        // Left unlocks at 5000 and Hard at 25000 all-time metres; the text shows the metres still
        // missing with a space between thousands, so 25000 - 12345 gives 12 655 and 5000 - 4001
        // gives 999, and at the threshold the text hides.
        var cases = new[] {
            new { distance = 4001, mode = "Left", text = "999" },
            new { distance = 4999, mode = "Left", text = "1" }, new { distance = 5000, mode = "Left", text = (string)null },
            new { distance = 12345, mode = "Hard", text = "12 655" }, new { distance = 25000, mode = "Hard", text = (string)null } };
        foreach (var c in cases)
        {
            PlayerPrefs.SetInt("AllTimeTotalDistance", c.distance);
            var button = GameObject.Find(c.mode + "ModeButton");
            // Init reads AllTimeTotalDistance again on every call, so one launch covers all cases;
            // a locked button is not interactable and hides its Unlocked marker.
            button.GetComponent<GameModeButton>().Init(c.mode == "Left" ? GameManager.LeftMode : GameManager.HardMode);
            var lockText = button.transform.Find("LockText");
            Assert.Equal(c.text != null, lockText.gameObject.activeSelf);
            Assert.Equal(c.text == null, button.GetComponent<Button>().interactable);
            Assert.Equal(c.text == null, button.transform.Find("Unlocked").gameObject.activeSelf);
            if (c.text != null)
                Assert.Equal("Unlocks in <color=#3EFF00FF>" + c.text + "</color> meters", lockText.GetComponent<Text>().text);
        }
    }

    [Fact]
    public void PoolsManager_ReusesGrowsOrRefuses()
    {
        GameRun.Launch();
        var pools = PoolsManager.instance.pools;
        Pool sounds = pools["Explosion"], icons = pools["GoldUI"];

        // A despawned object is handed out again by the next Spawn.
        var a = PoolsManager.instance.Spawn(sounds.pooledPrefab, Vector3.zero, Quaternion.identity);
        PoolsManager.instance.DeSpawn(a);
        Assert.Same(a, PoolsManager.instance.Spawn(sounds.pooledPrefab, Vector3.zero, Quaternion.identity));

        int size = sounds.objects.Count;
        // Spawning one more than the pool holds grows an expandable pool, and every spawned object
        // is active and distinct.
        var spawned = Enumerable.Range(0, size + 1).Select(i => PoolsManager.instance.Spawn(sounds.pooledPrefab, Vector3.zero, Quaternion.identity)).ToList();
        Assert.All(spawned, o => Assert.True(o != null && o.activeSelf));
        Assert.True(sounds.objects.Count > size);
        Assert.Equal(spawned.Count, spawned.Distinct().Count());

        // GoldUI does not expand: once each of its objects is out, Spawn returns null and the pool
        // keeps its size.
        Assert.False(icons.poolExpandable);
        size = icons.objects.Count;
        for (int i = 0; i < size; i++)
            Assert.NotNull(PoolsManager.instance.Spawn(icons.pooledPrefab, Vector3.zero, Quaternion.identity));
        Assert.Null(PoolsManager.instance.Spawn(icons.pooledPrefab, Vector3.zero, Quaternion.identity));
        Assert.Equal(size, icons.objects.Count);
    }

    [Fact]
    public void PlayerControl_SteersByMode()
    {
        var g = GameRun.Launch();
        GameRun.Find<PlayerControl>().isInvincible = true;
        // A new run in the mode, then half a second of one input: the sign of the player root's turn.
        Func<GameManager.GameMode, string, int> steer = (mode, input) =>
        {
            // TryMode starts a new run in the mode, and the 1.5 s wait lets it begin before any
            // steering.
            GameManager.instance.TryMode(mode);
            g.Do("wait 1.5");
            float a = Angle();
            // A tilt command is undone with tilt 0 afterwards; other inputs are held as a pressed
            // screen zone for half a second.
            g.Do(input.StartsWith("tilt") ? new[] { input, "wait 0.5", "tilt 0" } : new[] { "press " + input, "wait 0.5", "release " + input });
            float turn = Turn(a, Angle());
            // Turns under 1 degree count as none.
            return Math.Abs(turn) < 1f ? 0 : Math.Sign(turn);
        };
        // Expected signs for the left and right zone: Touch turns toward the zone, Left and Right
        // turn one way whichever zone is held, Switch and Reverse mirror Touch, and Gyro ignores
        // zones but follows tilt.
        var expected = new[] {
            (GameManager.TouchMode, -1, 1), (GameManager.LeftMode, -1, -1), (GameManager.RightMode, 1, 1),
            (GameManager.SwitchMode, 1, -1), (GameManager.ReverseMode, 1, -1), (GameManager.Gyromode, 0, 0) };
        foreach (var (mode, left, right) in expected)
            Assert.Equal((mode.modeName, left, right), (mode.modeName, steer(mode, "LeftZone"), steer(mode, "RightZone")));
        Assert.Equal(1, steer(GameManager.Gyromode, "tilt 1"));
        Assert.Equal(-1, steer(GameManager.Gyromode, "tilt -1"));
    }
}
