/*
 * Plays the diary level through Host commands and checks what it prints and the state of its Unity
 * objects: settings applied at start, card-on-card interactions, travel and saving, inventory
 * slots and filter tabs, page flipping, save and load, and the pause and options menus. Most tests
 * start from Level(), and those that need the hall go through ToHall, which first opens the door
 * with the key. Commands run in order, so a wait after a drag is what lets typed text and
 * transitions finish before Screen is read.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    [Fact]
    public void D1_level_start_applies_settings_and_shows_the_first_page()
    {
        // Volume 7 should come out as slider value 7 and music volume 0.7; Shadows -1 should come
        // out as shadows off with the toggle unchecked.
        Prefs(("Volume", 7), ("TextSize", 13), ("Font", 2), ("Spacing", 1.4f), ("Shadows", -1));
        Host.Start();
        SceneManager.LoadScene(global::Level.Name);
        // Only five frames in, the load transition is still up and text area 0 holds just the
        // start of its text, at most twenty more characters before the newline.
        Host.Frames(5);
        var screen = Screen();
        Assert.Contains("[LoadTransition]", screen);
        Assert.Matches("text area 0: My old[^\n]{0,20}\n", screen);
        // After four more seconds the transition is gone and the whole first page is typed out.
        Do("wait 4");
        screen = Screen();
        Assert.DoesNotContain("LoadTransition", screen);
        foreach (var shown in new[] { "Title: Bedroom", "[SceneImage: bedroom]", "text area 0: My old bedroom, quiet as ever. The drawer by the bed is shut.",
            "T_Door: Door", "T_Drawer: Drawer", "T_Bed: Bed", "CH_Luis: Luis", "R_Photo: Photo", "R_Letter: Letter",
            "Filter_Memories:  (2) Memories", "Filter_Inventary:  (1) Inventory", "Filter_Locations:  (1) Locations" })
            Assert.Contains(shown, screen);
        Assert.Equal("1920 x 1080", Get<Text>("ResolutionWindow").text);
        // Slider value 1 out of a maximum of 2 is the 1920 x 1080 entry checked just above.
        Assert.Equal((7f, 1f, 2f), (Get<Slider>("Volume").value, Get<Slider>("Resolution").value, Get<Slider>("Resolution").maxValue));
        Assert.Equal(0.7f, Get<AudioSource>("GameMusic").volume, 3);
        var text = Get<Text>("text area 0");
        // Text size 13 and spacing 1.4 come straight from the prefs, and font 2 shows as Mono.
        Assert.Equal((13, 1.4f, "Mono"), (text.fontSize, text.lineSpacing, text.font.name));
        Assert.Equal((ShadowQuality.Disable, false), (QualitySettings.shadows, Get<Toggle>("ShadowToggle").isOn));
    }

    [Fact]
    public void D2_card_on_card_runs_the_interaction_steps()
    {
        Level();
        Do("drag CH_Luis T_Drawer", "wait 1");
        var screen = Screen();
        Assert.Contains("T_Drawer: Open drawer", screen);
        Assert.Contains("NoteText: Something moved in the drawer.", screen);
        Assert.Contains("text area 1: The drawer slides open.", screen);
        Assert.Equal(FontStyle.BoldAndItalic, Get<Text>("text area 1").fontStyle);
        Assert.Contains("text area 2: Something glints inside: a key.", screen);
        Assert.Contains("T_Key: Key", screen);
        var drawer = Card("T_Drawer");
        // The drawer card changes in place: a new icon and description, now open, marked as
        // Luis's, and highlighted.
        Assert.Equal(("drawer_open", "An open, empty drawer.", ContainerStatus_t.Open, CharacterStatus_t.Luis, true),
            (drawer.m_Icon.name, drawer.Desc, drawer.ContainerType, drawer.Status, drawer.Highlight));
        Assert.Equal(ObjTypes_t.Tool, Card("T_Key").ObjType);

        // LogSince keeps only the output of this one drag, so the filter switch and the inventory
        // transition are known to come from picking up the key.
        var moved = LogSince(() => Do("drag CH_Luis T_Key"));
        Assert.Contains("button name pressed: Filter_Inventary", moved);
        Assert.Contains("Inventary transition T_Key", moved);
        Assert.Contains("particles ParticleInteraction", Screen());
        Do("wait 1");
        var key = Card("T_Key");
        Assert.Equal("CH_Luis", key.ParentObj.name);
        Assert.Contains("Filter_Inventary:  (2) Inventory", Screen());
        var slot = key.InventarySlot;
        // Which of the five slots is taken is not fixed, only that it is one of them; the slot is
        // kept to check later that it is emptied.
        Assert.Contains(slot.name, new[] { "Slot_1", "Slot_2", "Slot_3", "Slot_4", "Slot_5" });

        Do("drag T_Key T_Door", "wait 1");
        // Using the key on the door frees it: no owner, no slot, and the slot goes back to the
        // empty_inv layer.
        Assert.Equal((CharacterStatus_t.Nobody, null, LayerMask.NameToLayer("empty_inv")), (key.Status, key.InventarySlot, slot.layer));
        screen = Screen();
        Assert.Contains("T_Door: Open door", screen);
        Assert.Contains("S_Hall: Hall", screen);
        Assert.DoesNotContain("T_Key", screen);
    }

    [Fact]
    public void D3_luis_on_a_location_travels_and_from_the_second_page_saves()
    {
        Level();
        ToHall();
        var screen = Screen();
        Assert.Contains("Title: Hall", screen);
        Assert.Contains("text area 0: A long, dark hall.", screen);
        Assert.Contains("T_Lamp: Lamp", screen);
        // Travelling from the first page writes no save; the trip back, made from the hall's page,
        // does.
        Assert.False(File.Exists(data + "/gamesave.save"));
        Do("press Filter_Locations", "drag CH_Luis S_Bedroom", "wait 3");
        Assert.Contains("Title: Bedroom", Screen());
        Assert.True(File.Exists(data + "/gamesave.save"));
    }

    [Fact]
    public void D4_inventory_card_moves_to_an_empty_slot_and_a_temp_slot_keeps_it_in_every_tab()
    {
        Level();
        // Temp_1 is a temporary slot, so the photo stays in the inventory tab although other
        // memories such as R_Letter are filtered out.
        Do("drag R_Photo Temp_1", "wait 1");
        Assert.Equal("Temp_1", Card("R_Photo").InventarySlot.name);
        Do("press Filter_Inventary");
        var screen = Screen();
        Assert.Contains("T_Pen: Pen", screen);
        Assert.Contains("R_Photo: Photo", screen);
        Assert.DoesNotContain("R_Letter", screen);
    }

    [Fact]
    public void D5_no_interaction_prints_the_description_with_luis_else_denies()
    {
        Level();
        // Luis on the bed, with no interaction set up for it, prints the bed's description with
        // the interaction particles.
        Do("drag CH_Luis T_Bed", "wait 0.5");
        var screen = Screen();
        Assert.Contains("text area 1: My unmade bed.", screen);
        Assert.Contains("particles ParticleInteraction", screen);
        // Two cards with no interaction between them show the deny particles and log a line
        // instead.
        Do("wait 1", "drag T_Bed T_Drawer");
        Assert.Contains("particles ParticleDeny", Screen());
        Assert.Contains("no interaction", log.ToString());
    }

    [Fact]
    public void D6_filter_tabs_show_one_type_with_counts()
    {
        Level();
        Do("press Filter_Inventary");
        var screen = Screen();
        Assert.Contains("T_Pen: Pen", screen);
        Assert.DoesNotContain("R_Photo", screen);
        Do("press Filter_Locations");
        screen = Screen();
        Assert.Contains("S_Bedroom: Bedroom", screen);
        Assert.DoesNotContain("T_Pen", screen);
        // Each tab label counts the cards of its type; at the start there is one location.
        Assert.Contains("Filter_Locations:  (1) Locations", screen);
        Do("press Filter_Memories");
        Assert.Contains("R_Letter: Letter", Screen());
    }

    [Fact]
    public void D7_keywords_new_page_and_locking()
    {
        Level();
        // Using Luis on the photo removes the inventory tab entirely, so pressing it finds no
        // button.
        Do("drag CH_Luis R_Photo", "wait 1");
        var screen = Screen();
        Assert.DoesNotContain("Filter_Inventary: ", screen);
        Assert.Contains("no button to press", LogSince(() => Do("press Filter_Inventary")));
        // The photo on the letter brings the tab back; the drawer stays hidden after the first use
        // of the pen and only appears after the second.
        Do("drag R_Photo R_Letter", "wait 1", "press Filter_Inventary", "drag CH_Luis T_Pen", "wait 1");
        screen = Screen();
        Assert.Contains("T_Pen: Pen", screen);
        Assert.DoesNotContain("T_Drawer", screen);
        Do("drag CH_Luis T_Pen", "wait 1");
        Assert.Contains("T_Drawer: Drawer", Screen());

        ToHall();
        // Lighting the lamp in the hall swaps the scene image and rewrites text area 0.
        Do("press Filter_Locations", "drag T_Lamp S_Hall", "wait 1");
        screen = Screen();
        Assert.Contains("[SceneImage: hall_lit]", screen);
        Assert.Contains("text area 0: The hall, lit at last.", screen);
        Assert.Contains("text area 1: The lamp flickers on.", screen);
    }

    [Fact]
    public void D8_tags_and_a_text_that_overflows_onto_a_new_page()
    {
        Level();
        ToHall();
        // The mirror's text overflows, so it starts a new page without the scene image, filling
        // only text area 0.
        Do("drag CH_Luis T_Mirror", "wait 3");
        var screen = Screen();
        Assert.DoesNotContain("[SceneImage", screen);
        Assert.Contains("text area 0: I stand before the mirror", screen);
        Assert.DoesNotContain("text area 1", screen);
        Do("drag CH_Luis T_Mirror", "wait 3");
        screen = Screen();
        // The second look ends the diary: finale music, centred text, and a disabled lamp slot, so
        // dragging onto the lamp starts no interaction.
        Assert.Contains("text area 1: I close the diary.", screen);
        Assert.Contains("music finale", screen);
        Assert.Equal(TextAnchor.MiddleCenter, Get<Text>("text area 1").alignment);
        Assert.False(SlotButton("T_Lamp").interactable);
        Assert.DoesNotContain("Interaction", LogSince(() => Do("drag CH_Luis T_Lamp")));

        // A scene description too long for its page goes on a new page, although the scene has just loaded.
        Level();
        Unlock();
        // Sixty repeats of the hall sentence are too long for a single page.
        Card("S_Hall").Desc = string.Concat(Enumerable.Repeat("A long, dark hall. ", 60));
        Do("drag CH_Luis S_Hall", "wait 3");
        screen = Screen();
        Assert.DoesNotContain("[SceneImage", screen);
        Assert.Contains("text area 0: A long, dark hall. A long", screen);
    }

    [Fact]
    public void D9_arrows_flip_back_through_pages_and_forward_again()
    {
        Level();
        ToHall();
        // After lighting the lamp there are three pages: bedroom, hall and lit hall.
        Do("press Filter_Locations", "drag T_Lamp S_Hall", "wait 3");
        Assert.Contains("BackPageTip: Left arrow: earlier pages", Screen());
        Do("key LeftArrow", "wait 1");
        var screen = Screen();
        Assert.Contains("[SceneImage: hall]", screen);
        Assert.Contains("text area 0: A long, dark hall.", screen);
        Assert.Contains("FrontPageTip: Right arrow: back to today", screen);
        // Earlier pages are read-only: the lamp slot stays disabled until the current page is
        // back.
        Assert.False(SlotButton("T_Lamp").interactable);
        Do("key LeftArrow", "wait 1");
        Assert.Contains("[SceneImage: bedroom]", Screen());
        // A third LeftArrow on the first page must not page any further, so no start index is
        // logged.
        Assert.DoesNotContain("start index", LogSince(() => Do("key LeftArrow", "wait 1")));
        Do("key RightArrow", "wait 1", "key RightArrow", "wait 1");
        screen = Screen();
        Assert.Contains("[SceneImage: hall_lit]", screen);
        Assert.DoesNotContain("FrontPageTip", screen);
        Assert.True(SlotButton("T_Lamp").interactable);
    }

    /// <summary>
    /// One line per tagged card with every field a save should keep, so comparing the text before
    /// and after a load checks all of them at once.
    /// </summary>
    static string State() => string.Join("\n", GameObject.FindGameObjectsWithTag("DiaryObj").Select(o => o.GetComponent<DiaryObj>())
        .Select(d => $"{d.name} {d.Name} {d.Desc} {d.ObjType} {d.ContainerType} {d.Status} {d.ParentObj?.name} {d.m_Icon?.name} {d.m_IconLarge?.name}"));

    [Fact]
    public void D10_save_and_load_give_back_objects_scene_pages_tabs_and_exploration()
    {
        Level();
        ToHall();
        // Escape opens the pause menu and a second Escape closes it; F5 saves, and Exploration is
        // read while the menu is open.
        Do("drag CH_Luis T_Mirror", "wait 3", "key Escape", "wait 1");
        Do("key Escape", "press Filter_Inventary", "drag CH_Luis T_Pen", "wait 1", "key F5", "key Escape");
        var explored = Get<Text>("Exploration").text;
        Do("key Escape");
        foreach (var file in new[] { "gamesave.save", "records.xml", "interaction_log.txt" })
            Assert.True(File.Exists(Path.Combine(data, file)), file);
        var saved = State();

        // Restarting the host goes back to the menu, where load game continues from the save.
        Host.Start();
        Do("press load game", "wait 4");
        Assert.Equal(saved, State());
        Assert.Contains("[SceneImage: hall]", Screen());
        Assert.Contains("Game Loaded", log.ToString());
        Assert.DoesNotContain("T_Lamp", Screen());
        Do("key Escape", "wait 1");
        Assert.Equal(explored, Get<Text>("Exploration").text);
        // Paging back from the loaded hall reaches the hall page and then the bedroom page with
        // the drawer text, so the pages were saved as well.
        Do("key Escape", "key LeftArrow", "wait 1");
        Assert.Contains("text area 0: A long, dark hall.", Screen());
        Do("key LeftArrow", "wait 1");
        Assert.Contains("text area 1: The drawer slides open.", Screen());
    }

    [Fact]
    public void D10_f8_loads_the_last_save_over_later_changes()
    {
        Level();
        // F5 saves before the drawer opens, so F8 brings back the closed drawer.
        Do("key F5", "drag CH_Luis T_Drawer", "wait 3");
        Assert.Contains("T_Drawer: Open drawer", Screen());
        Do("key F8", "wait 1");
        Assert.Contains("T_Drawer: Drawer", Screen());

        // After travelling, F8 still reads back the saved pages and exploration, not the later ones.
        Level();
        Do("key F5");
        ToHall();
        Do("key F8", "wait 3", "key Escape", "wait 1");
        // The save made on the first page reads back as 0% explored, not the figure reached later
        // in the hall.
        Assert.Contains("Exploration: Explored |  0%", Screen());
    }

    [Fact]
    public void D11_escape_opens_the_pause_menu_with_exploration_and_blur()
    {
        Level();
        Do("drag CH_Luis T_Drawer", "wait 1", "key Escape", "wait 1");
        // The pause menu also turns on the camera blur, and the second Escape turns it off again.
        Assert.Contains("Exploration: Explored |  8%", Screen());
        var blur = Camera.main.GetComponent<CameraBlur>();
        Assert.True(blur.enabled);
        Do("key Escape", "wait 1");
        Assert.DoesNotContain("MenuCanvas", Screen());
        Assert.False(blur.enabled);
    }

    [Fact]
    public void D12_options_apply_volume_resolution_window_and_shadows()
    {
        Level();
        // Volume 4 gives music 0.4 and resolution 0 is 1280 x 720, but the screen stays 1920 wide
        // until Close applies it.
        Do("key Escape", "press Options", "set Volume 4", "set Resolution 0", "press Windowed", "press Shadows");
        Assert.Equal((0.4f, 4), (Get<AudioSource>("GameMusic").volume, PlayerPrefs.GetInt("Volume")));
        Assert.Equal("1280 x 720", Get<Text>("ResolutionWindow").text);
        Assert.Equal(1920, UnityEngine.Screen.width);
        Assert.Equal((ShadowQuality.Disable, -1), (QualitySettings.shadows, PlayerPrefs.GetInt("Shadows")));
        Do("press Close");
        Assert.Equal((1280, 720, false), (UnityEngine.Screen.width, UnityEngine.Screen.height, UnityEngine.Screen.fullScreen));
        Assert.Equal(0, PlayerPrefs.GetInt("ScreenMode", -1));
        // Screen and quality settings are global, so they are set back to full-screen 1920 x 1080
        // with all shadows for the tests that follow.
        UnityEngine.Screen.SetResolution(1920, 1080, true);
        QualitySettings.shadows = ShadowQuality.All;
    }

    [Fact]
    public void D12_closing_options_untouched_keeps_the_screen_mode()
    {
        Level();
        // Closing without changes writes ScreenMode 1 and stays full screen; in D12 above,
        // Windowed followed by Close writes 0.
        Do("key Escape", "press Options", "press Close");
        Assert.True(UnityEngine.Screen.fullScreen);
        Assert.Equal(1, PlayerPrefs.GetInt("ScreenMode", -1));
        // The switch pressed twice switches back.
        Do("key Escape", "press Options", "press Windowed", "press Windowed", "press Close");
        Assert.True(UnityEngine.Screen.fullScreen);
    }

    [Fact]
    public void D13_quit_to_main_menu_loads_intro()
    {
        Level();
        Do("key Escape", "press QuitGame", "wait 0.1");
        Assert.Contains("play: New game", Screen());
    }

    [Fact]
    public void D14_a_new_large_image_for_the_current_scene_blends_in()
    {
        Level();
        ToHall();
        // Half a second into the lamp change, the new image sits in _MainTex2 with the blend near
        // halfway; a second later it has reached 1.
        Do("press Filter_Locations", "drag T_Lamp S_Hall", "wait 0.5");
        var material = Get<RawImage>("SceneImage").material;
        Assert.Equal("hall_lit", material.GetTexture("_MainTex2").name);
        Assert.InRange(material.GetFloat("_Blend"), 0.4f, 0.6f);
        Do("wait 1");
        Assert.True(material.GetFloat("_Blend") >= 1);
    }

    [Fact]
    public void Interact_requirements_and_a_disabled_chain_stop_the_step()
    {
        Level();
        Do("drag T_Drawer T_Key");
        // The drawer opens, but using the key on the door without picking it up first is denied,
        // and the door keeps its name.
        Do("wait 1", "drag CH_Luis T_Drawer", "wait 1", "drag T_Key T_Door", "wait 1");
        Assert.Equal("Door", Card("T_Door").Name);
        Assert.Contains("particles ParticleDeny", Screen());
        // A second Luis on the open drawer fails the Unexplored requirement, so the card's
        // description is printed in the next text area instead.
        Do("drag CH_Luis T_Drawer", "wait 1");
        Assert.Contains("I_OpenDrawer Target status req: Unexplored/ current: Luis", log.ToString());
        Assert.Contains("text area 3: An open, empty drawer.", Screen());

        Level();
        // With II_ShowKey disabled, the chain stops at that step: the note still appears, but the
        // drawer stays named Drawer and no key card is shown.
        GameObject.Find("II_ShowKey").GetComponent<Interact>().enabled = false;
        Do("drag CH_Luis T_Drawer", "wait 1");
        var screen = Screen();
        Assert.Contains("NoteText", screen);
        Assert.Contains("T_Drawer: Drawer", screen);
        Assert.DoesNotContain("T_Key", screen);
    }
}
