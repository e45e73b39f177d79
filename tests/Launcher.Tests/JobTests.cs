/*
 * Each test starts the launcher in the fresh game copy that the base class prepares, then acts
 * through clicks, slider moves and frame runs. It checks what the scenes show, which files they
 * write and what the console captured. Settings are read back from settings.cfg and from the
 * launcher's own config under Launcher_Data, so a file a test writes before Start shapes what the
 * launcher loads. Links and launches are checked through the OpenURL and SetResolution lines in
 * the printed output, and through launched.txt appearing in the game folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the launcher, driven through the scenes that the example loads.
/// </summary>
public class JobTests : LauncherTest
{
    /// <summary>
    /// Enumerating a Transform yields only its direct children, so the child is looked up one level
    /// below the named post. Single throws when no child or more than one child has that name, so a
    /// duplicated label fails the test instead of picking one.
    /// </summary>
    static string Label(string post, string child)
    {
        return GameObject.Find(post).transform.Cast<Transform>().Single(t => t.name == child).GetComponent<TextMesh>().text;
    }

    [Fact]
    public void StartShowsVersionsAndAllowsPlayAndSettings()
    {
        Start();
        Assert.Equal("Installed version: 2860\nMost recent version: 3190", Text("Version"));
        Assert.Equal("updateOn", Texture("Update"));
        Assert.Equal("playOn", Texture("Play"));
        Assert.Equal("onTex", Texture("Settings"));
        // The launcher's config backup is read after Start, so it must already have been written
        // with the skip flag off; with the flag on, the game starts at once, as
        // SkipLauncherStartsTheGameAtOnce shows.
        Assert.Contains("DONT_SHOW_LAUNCHER = False", Read("Launcher_Data/E5150.cfg.bak"));
        // Last takes the final SetResolution line, so an earlier resize during start-up does not
        // decide the result, and it throws if no such line was printed.
        Assert.EndsWith("SetResolution: 1280 x 720", Printed.Split('\n').Last(line => line.StartsWith("SetResolution")));
    }

    [Fact]
    public void NewsFillsThePostsAndOpensTheirLinks()
    {
        Start();
        Assert.Equal("05 Mar, 2014 -", Label("NewsPost1", "Date"));
        Assert.Equal("The new update brings the asteroid missions and a bigger launch...", Label("NewsPost1", "Body"));
        Assert.Equal("We're testing.", Label("NewsPost2", "Body"));
        Assert.Equal("Community spotlight", Label("NewsPost3", "Title"));
        // Clicking the second post must open the second link, so each post keeps its own link
        // rather than sharing one.
        Click("NewsPost2");
        Assert.Contains("OpenURL: https://news.example/post/2", Printed);
    }

    [Fact]
    public void BannerOpensTheSiteOrForADemoTheStore()
    {
        Start();
        Click("Banner");
        Assert.Contains("OpenURL: https://www.game.example/game/", Printed);
        // The branch line is appended after Start with no reload, so the same Banner click now
        // opening the store shows that the build file is read at click time.
        File.AppendAllText(Path.Combine(game, "buildID.txt"), "Branch: NewDemo\n");
        Click("Banner");
        Assert.Contains("OpenURL: https://www.game.example/store/", Printed);
    }

    [Fact]
    public void CommunityLinkOpensItsPage()
    {
        Start();
        Click("FORUMS");
        Assert.Contains("OpenURL: https://forum.example/", Printed);
    }

    [Fact]
    public void UpdateButtonBehindTheLatestBuildOpensTheInstructions()
    {
        Start();
        Click("Update");
        Assert.Contains("OpenURL: https://www.launcher.example/instructions.php", Printed);
    }

    [Fact]
    public void MissingPatcherIsDownloadedAndAFailureKeepsPlayOff()
    {
        File.Delete(Path.Combine(game, "Patcher.tar.gz"));
        Start();
        Assert.Contains("Patcher does NOT exist", Printed);
        // The Check object going away marks the end of the download attempt whether or not it
        // succeeded. The missing success message, Play left off and Settings still allowed are
        // what make this the failure path.
        Assert.True(Until(() => GameObject.Find("Check") == null), "the download never ended");
        Assert.DoesNotContain("Downloaded fresh patcher!", Printed);
        Assert.Equal("playOff", Texture("Play"));
        Assert.True(Get<Settings>("Settings").allowGoToSettings);
    }

    [Fact]
    public void PlayStartsTheGameWithTheAdvancedFlags()
    {
        Write("Launcher_Data/E5150.cfg.bak", "AMD_MODE = True\nNO_LOG_MODE = True\nEXT_CHAR_MODE = True\n");
        Start();
        Click("Play");
        // Clearing LC_ALL in the test process after the click means the LC_ALL=C line must come
        // from the environment given to the started game. It also keeps the variable out of later
        // tests, which share this process.
        Environment.SetEnvironmentVariable("LC_ALL", null);
        string launched = Path.Combine(game, "launched.txt");
        // The launch does not finish within the click, so this waits for content rather than only
        // the file, and avoids reading a file that exists but is still empty.
        Assert.True(Until(() => File.Exists(launched) && File.ReadAllText(launched).Length > 0));
        // The three toggles set in the config lead to these two arguments and the LC_ALL=C line;
        // Trim drops the trailing newline.
        Assert.Equal("-nolog -force-gfx-st\nLC_ALL=C", File.ReadAllText(launched).Trim());
    }

    [Fact]
    public void SkipLauncherStartsTheGameAtOnce()
    {
        Write("Launcher_Data/E5150.cfg.bak", "DONT_SHOW_LAUNCHER = True\n");
        Start();
        Assert.True(Until(() => File.Exists(Path.Combine(game, "launched.txt"))));
    }

    [Fact]
    public void SettingsSceneCancelKeepsTheFileAndAcceptSavesIt()
    {
        // The snapshot is taken before Start so that the check after cancel compares against the
        // file as shipped.
        string before = Read("settings.cfg");
        Start();
        Click("Settings");
        Assert.Equal("Good", Text("renderQLabel"));
        // Find returns only active objects, so this checks that the audio page is not shown when
        // the settings scene opens.
        Assert.Null(GameObject.Find("AudioObjs"));
        Click("cancel");
        Assert.Null(GameObject.Find("SettingsUI"));
        Assert.NotNull(GameObject.Find("Play"));
        Assert.Equal(before, Read("settings.cfg"));
        Click("Settings", "accept");
        Assert.NotNull(GameObject.Find("Play"));
        Assert.StartsWith("// KSP Game Settings", Read("settings.cfg"));
    }

    [Fact]
    public void GraphicsChangesAreWrittenOnApply()
    {
        Start();
        // Each plus button moves one step up from the loaded value, and the fullscreen box flips
        // its state, which apply then saves as True.
        Click("Settings", "textureQPlusBut", "antiAliasPlusBut", "frameLimitPlusBut", "fullScreenBox");
        Slide("renderQSlider", 1f);
        Slide("terrainDetailSlider", 0.8f);
        Assert.Equal("Fantastic", Text("renderQLabel"));
        // A terrain slider at 0.8 gives High, and the asserts below show that High both sets
        // sm3Terrain and saves the shader model 2 flag as False.
        Assert.Equal("High", Text("terrainDetailLabel"));
        Click("apply");
        Assert.True(CFGFileOperator.sm3Terrain);
        Assert.Equal("False", Setting("PLANET_FORCE_SHADER_MODEL_2_0"));
        Assert.Equal("5", Setting("QUALITY_PRESET"));
        Assert.Equal("0", Setting("TEXTURE_QUALITY"));
        Assert.Equal("4", Setting("ANTI_ALIASING"));
        Assert.Equal("120", Setting("FRAMERATE_LIMIT"));
        Assert.Equal("True", Setting("FULLSCREEN"));
        // The TERRAIN block with the chosen preset must come last, after the final input binding
        // block.
        Assert.EndsWith("PITCH_DOWN\n{\n\tprimary = S\n}\nTERRAIN\n{\n\tpreset = High\n}\n", Read("settings.cfg"));
    }

    [Fact]
    public void GraphicsProfileSetsEveryControl()
    {
        Start();
        Click("Settings");
        // The profile buttons exist only while the dropdown is open; choosing one fills every
        // graphics control and closes the dropdown again.
        Assert.Null(GameObject.Find("maxButton"));
        Click("dropper", "maxButton");
        Assert.Equal("Maximum", Text("currentSel"));
        Assert.Equal("Fantastic", Text("renderQLabel"));
        Assert.Equal("Full Res", Text("textureQLabel"));
        Assert.Equal("8x", Text("antiAliasLabel"));
        Assert.Equal("Every VBlank", Text("vSyncLabel"));
        Assert.Equal("180 FPS", Text("frameLimitLabel"));
        Assert.Equal("High", Text("terrainDetailLabel"));
        Assert.Null(GameObject.Find("ProfileDropDown"));
    }

    [Fact]
    public void AudioIsCommittedOnlyOnceVisited()
    {
        // German formatting uses a comma as the decimal separator, so the saved 0.5 and 0.3 show
        // that volumes are written the same way under any culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Start();
        // Applying before the audio tab is visited must leave the music volume as the file had it.
        Click("Settings", "apply");
        Assert.Equal("0.5", Setting("MUSIC_VOLUME"));
        Click("audio");
        Assert.Equal("50%", Text("musicTag"));
        Slide("musicSlider", 0.3f);
        Slide("thresholdSlider", 0.8f);
        Slide("responsivenessSlider", 0.25f);
        Click("normalizerBox");
        Assert.Equal("Disabled", Text("normalizerTag"));
        Click("apply");
        Assert.Equal("0.3", Setting("MUSIC_VOLUME"));
        // Slider positions 0.8 and 0.25 are expected to be saved as 4 and 8, so the stored numbers
        // are scaled from the slider positions, not copied from them.
        Assert.Equal("4", Setting("SOUND_NORMALIZER_THRESHOLD"));
        Assert.Equal("8", Setting("SOUND_NORMALIZER_RESPONSIVENESS"));
        Assert.Equal("False", Setting("SOUND_NORMALIZER_ENABLED"));
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    [Fact]
    public void AdvancedTogglesAreSavedAndLockedByPlatform()
    {
        Start();
        Click("Settings", "advanced");
        // Both toggles are disabled on this platform, so clicking popUp below is expected to leave
        // FRAMELESS_WINDOW saved as False.
        Assert.False(Get<UIStateToggleBtn>("popUp").controlIsEnabled);
        Assert.False(Get<UIStateToggleBtn>("x64But").controlIsEnabled);
        Assert.Equal("This option is unavailable for this platform", Text("x64Text"));
        Click("AMDMode", "extCharMode", "popUp", "apply");
        string saved = Read("Launcher_Data/E5150.cfg.bak");
        Assert.Contains("AMD_MODE = True", saved);
        Assert.Contains("EXT_CHAR_MODE = True", saved);
        Assert.Contains("FRAMELESS_WINDOW = False", saved);
    }

    [Fact]
    public void MissingSettingsFileIsRebuiltFromTheBackup()
    {
        // Moving the file into the backup slot leaves no settings.cfg, so the launcher must
        // recreate it from the backup and load 0.5 from it.
        File.Move(Path.Combine(game, "settings.cfg"), Path.Combine(game, "Launcher_Data/settings.cfg.bak"));
        Start();
        Assert.Equal("0.5", Setting("MUSIC_VOLUME"));
        Assert.Equal(0.5f, CFGFileOperator.musicVol);
    }

    [Fact]
    public void ExitFirstSendsTheStatisticsThenQuits()
    {
        Start();
        Click("Exit");
        // The first Exit only sends the statistics and leaves the player running; a second Exit is
        // needed to quit.
        Assert.True(Player.Running);
        Assert.Contains("launcher-stats.example", Printed);
        Click("Exit");
        Assert.False(Player.Running);
    }
}
