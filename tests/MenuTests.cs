/*
 * Checks the main menu through Host: settings restored from PlayerPrefs at start, language and
 * slider changes, the new-game path with its start panel and staged loading bars, continuing from
 * a save, the overwrite warning and quitting. Each test begins with Host.Start, which brings up
 * the menu; M4 and M7 also play the level so there is something to save or compare.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void M1_menu_start_restores_settings_translates_and_fades_music_in()
    {
        // TextSize 14 gives the quote a size of 19 here, and 15 gives 20 in M5, so the quote runs
        // five points above the setting.
        Prefs(("Language", 0), ("TextSize", 14), ("Font", 1), ("Spacing", 1.5f));
        Host.Start();
        var screen = Screen();
        Assert.Contains("play: New game", screen);
        Assert.Contains("Quote: \"A diary keeps what we forget.\"", screen);
        Assert.DoesNotContain("load game", screen);
        Assert.Contains("Language = 0", screen);
        Assert.Contains("TextSize = 14", screen);
        Assert.Contains("Font = 1", screen);
        Assert.Contains("Spacing = 1.5", screen);
        var quote = Get<Text>("Quote");
        Assert.Equal((19, "Sans", 1.5f), (quote.fontSize, quote.font.name, quote.lineSpacing));
        // Menu music starts silent and sits near 0.3 after three seconds.
        Assert.Contains("music menu at 0.00", screen);
        Do("wait 3");
        Assert.InRange(Get<AudioSource>("MenuMusic").volume, 0.28f, 0.31f);
    }

    [Fact]
    public void M2_new_game_shows_the_start_panel_then_the_bars_one_after_another_then_the_level()
    {
        Host.Start();
        Do("wait 2", "press play");
        Assert.Contains("== GameStart", Screen());
        Do("press LetsGo");
        // LetsGo writes NewGame 1; the loading bars that follow appear one by one.
        Assert.Equal(1, PlayerPrefs.GetInt("NewGame", -1));
        // At 3.5 seconds only the first bar is shown, the second by 5 seconds and the fourth by 9,
        // and the level page still needs one more second.
        Do("wait 3.5");
        var screen = Screen();
        Assert.Contains("[LoadingBar1]", screen);
        Assert.DoesNotContain("[LoadingBar2]", screen);
        Do("wait 1.5");
        Assert.Contains("[LoadingBar2]", Screen());
        Do("wait 4");
        Assert.Contains("[LoadingBar4]", Screen());
        Assert.DoesNotContain("== Page", Screen());
        Do("wait 1");
        Assert.Contains("Title: Bedroom", Screen());
    }

    [Fact]
    public void M3_play_over_a_save_warns_cancel_hides_delete_starts_new()
    {
        // An empty save file is enough for Continue to be offered.
        File.WriteAllText(data + "/gamesave.save", "");
        Host.Start();
        Assert.Contains("load game: Continue", Screen());
        Do("press play");
        Assert.Contains("[OverwriteWarning]", Screen());
        Do("press Cancel");
        Assert.DoesNotContain("OverwriteWarning", Screen());
        Do("press play", "press Delete");
        Assert.False(File.Exists(data + "/gamesave.save"));
        Assert.Contains("== GameStart", Screen());
    }

    [Fact]
    public void M4_continue_skips_bars_and_minimum_time_and_loads_the_save()
    {
        Level();
        Do("drag CH_Luis T_Drawer", "wait 1", "key F5");
        Host.Start();
        Do("press load game");
        // Continuing writes NewGame 0, and the six half-second checks confirm three seconds
        // without any loading bar.
        Assert.Equal(0, PlayerPrefs.GetInt("NewGame", -1));
        for (int i = 0; i < 6; i++)
        {
            Assert.DoesNotContain("[LoadingBar", Screen());
            Do("wait 0.5");
        }
        var screen = Screen();
        Assert.Contains("T_Drawer: Open drawer", screen);
        Assert.Contains("Game Loaded", log.ToString());
    }

    [Fact]
    public void M5_language_reloads_the_menu_and_sliders_save_and_apply()
    {
        Host.Start();
        Do("set Language 1", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));
        Assert.Contains("play: Nueva partida", Screen());
        Do("set TextSize 15", "set Font 2", "set Spacing 1.6");
        var quote = Get<Text>("Quote");
        Assert.Equal((20, "Mono", 1.6f), (quote.fontSize, quote.font.name, quote.lineSpacing));
        // Restarting reads the saved slider values back, so the quote keeps size 20.
        Host.Start();
        Assert.Equal((15, 2, 1.6f), (PlayerPrefs.GetInt("TextSize"), PlayerPrefs.GetInt("Font"), PlayerPrefs.GetFloat("Spacing")));
        Assert.Equal(20, Get<Text>("Quote").fontSize);
    }

    [Fact]
    public void M6_quit_ends_the_program()
    {
        Host.Start();
        Do("press quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void M7_scenes_fade_in_from_black()
    {
        Host.Start();
        Assert.Contains("[Fade]", Screen());
        Do("wait 2");
        Assert.DoesNotContain("[Fade]", Screen());
        Level();
        Assert.False(Get<Image>("Fade").enabled);
    }
}
