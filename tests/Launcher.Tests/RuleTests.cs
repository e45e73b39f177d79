/*
 * News and UpdateKSP helpers are called directly, while the other tests drive the launcher like
 * JobTests. Together they check text cleaning, how graphics values step and are saved, how patcher
 * hashes are formed, and how settings.cfg is rebuilt from its backup.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and error paths that the jobs rest on.
/// </summary>
public class RuleTests : LauncherTest
{
    [Fact]
    public void NewsTextIsCleaned()
    {
        News news = new News();
        Assert.Equal("05 Mar, 2014", news.cleanDate("Wed, 05 Mar 2014 10:00:00 +0000"));
        // Tags are removed, the numeric entity becomes an apostrophe, and the line break between
        // paragraphs turns into one space.
        Assert.Equal("We're here", news.cleanBody("<p>We&#8217;re</p>\n<b>here</b>"));
        Assert.Equal("Short", news.cleanBody("\n<i>Short</i>"));
        string words = "aaaa bbbb cccc dddd eeee ffff gggg hhhh iiii jjjj kkkk llll mmmm nnnn";
        // The 69-character line keeps its first 64 characters, ending with mmmm, before the dots;
        // a title keeps 59, ending with llll.
        Assert.Equal(words.Substring(0, 64) + "...", news.cleanBody(words));
        Assert.Equal(words.Substring(0, 59) + "...", news.cleanTitle(words));
    }

    [Fact]
    public void GraphicsValuesMapToStepsAndBack()
    {
        // Loaded 8 shows as 8x and -1 as Default. Texture quality 3 goes one step down to Eight
        // Res, and four steps up reach Full Res, which is saved as 0.
        Set("ANTI_ALIASING", "8");
        Set("FRAMERATE_LIMIT", "-1");
        Set("TEXTURE_QUALITY", "3");
        Start();
        Click("Settings");
        Assert.Equal("8x", Text("antiAliasLabel"));
        Assert.Equal("Default", Text("frameLimitLabel"));
        Click("textureQMinusBut");
        Assert.Equal("Eight Res", Text("textureQLabel"));
        Click("textureQPlusBut", "textureQPlusBut", "textureQPlusBut", "textureQPlusBut");
        Assert.Equal("Full Res", Text("textureQLabel"));
        // Four steps down from 8x reach Off, which the asserts below expect to be saved as 1,
        // while the untouched -1 frame limit is saved back unchanged.
        Click("antiAliasMinusBut", "antiAliasMinusBut", "antiAliasMinusBut", "antiAliasMinusBut");
        Assert.Equal("Off", Text("antiAliasLabel"));
        Slide("renderQSlider", 0.55f);
        Slide("aeroFXSlider", 0.33f);
        // Slider positions 0.55 and 0.33 give Good and Very Low, stored as 3 and 1, and Good also
        // sets QUALITY_PRESET to 3.
        Assert.Equal("Good", Text("renderQLabel"));
        Assert.Equal("Very Low", Text("aeroFXLabel"));
        Click("apply");
        Assert.Equal(3f, CFGFileOperator.renderQ);
        Assert.Equal(1f, CFGFileOperator.aeroFXQ);
        Assert.Equal("1", Setting("ANTI_ALIASING"));
        Assert.Equal("-1", Setting("FRAMERATE_LIMIT"));
        Assert.Equal("0", Setting("TEXTURE_QUALITY"));
        Assert.Equal("3", Setting("QUALITY_PRESET"));
    }

    [Fact]
    public void PatcherHashIsLowerCaseHex()
    {
        // Each byte becomes two lower-case digits with its leading zero kept, so 0x0f gives 0f and
        // 0x00 gives 00.
        Assert.Equal("0fa000", UpdateKSP.BytesToHex(new byte[] { 0x0f, 0xa0, 0x00 }));
        Write("abc.txt", "abc");
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", UpdateKSP.FileMD5String(Path.Combine(game, "abc.txt")));
    }

    [Fact]
    public void PatcherThatCannotBeUnpackedIsDownloadedAgain()
    {
        Write("patcher.md5", "0cc175b9c0f1b6a831c399e269772661");
        Player.Load(0);
        // The scene is loaded without running a frame, so the private hash URL can be replaced by
        // reflection before the check reads it.
        typeof(UpdateKSP).GetField("patcherHashURL", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Get<UpdateKSP>("Update"), "file://" + game + "/patcher.md5");
        Assert.True(Until(() => GameObject.Find("Check") == null), "the check never ended");
        Assert.Contains("Redownloading", Printed);
    }

    [Fact]
    public void SettingsFileWithoutVersionMarkerIsRebuiltFromTheBackup()
    {
        // The backup is written while the file still holds the version marker. The live file then
        // loses the marker and gets a different volume, and musicVol is preset to 0.7, so the 0.5
        // found afterwards can only have come from the backup.
        Write("Launcher_Data/settings.cfg.bak", Read("settings.cfg"));
        string text = Read("settings.cfg").Replace("SETTINGS_FILE_VERSION = 1\n", "");
        Write("settings.cfg", text.Replace("MUSIC_VOLUME = 0.5", "MUSIC_VOLUME = 0.1"));
        CFGFileOperator.musicVol = 0.7f;
        Start();
        Assert.Equal(0.5f, CFGFileOperator.musicVol);
        Assert.Equal("0.5", Setting("MUSIC_VOLUME"));
        Assert.Contains("SETTINGS_FILE_VERSION = 1", Read("Launcher_Data/settings.cfg.bak"));
    }
}
