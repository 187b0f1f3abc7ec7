/*
 * The diary level as the editor would have built it: the diary's objects and interactions first
 * (so that GameObject.Find meets them before the board's slots named after them), then the board,
 * the pages, the menus and the cameras that Director reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;
using static CharacterStatus_t;
using static ObjTypes_t;

public static class Level
{
    public const string Name = "diary";

    const string Mirror = "I stand before the mirror for a long time. The face in it is mine and it is not: older, " +
        "tired, with the same crease between the eyes that my father had when he read the paper at breakfast. I try " +
        "to remember the last morning we all sat at that table, my sister spilling the milk, my mother laughing in " +
        "a way she never laughed again. The house was warm then. The hall was always lit, and nobody locked a door. " +
        "I write it down now so that I do not lose it again: the smell of bread, the radio, the blue cup with the " +
        "chipped handle that only she was allowed to use. Somewhere between that morning and this one the lamps " +
        "went out one by one, and I stopped noticing. The mirror does not care. It shows me the hall behind me, " +
        "long and empty, and a man who has come back to find something he cannot name. I look until my eyes sting, and the glass gives nothing back but the cold.";

    static Dictionary<string, DiaryObj> cards;

    static DiaryObj Card(string id, string name, string desc, ObjTypes_t type, CharacterStatus_t status)
    {
        var card = Go(id, null, 960, 540, tag: "DiaryObj").AddComponent<DiaryObj>();
        card.Name = name;
        card.Desc = desc;
        card.ObjType = type;
        card.Status = status;
        card.m_Icon = Resources.Load<Texture>("iconos/" + id.Substring(id.IndexOf('_') + 1).ToLower());
        if (type == Scene) card.m_IconLarge = Resources.Load<Texture>("backgrounds/" + card.m_Icon.name);
        return cards[id] = card;
    }

    static Interact Act(string name, string target, CharacterStatus_t targetReq, string emitter = null, CharacterStatus_t emitterReq = any)
    {
        var act = Go(name, tag: "Interaction").AddComponent<Interact>();
        act.TargetObj = cards[target];
        act.TargetStatusReq = targetReq;
        act.EmitterObj = emitter == null ? null : cards[emitter];
        act.EmitterStatusReq = emitterReq;
        act.newName = act.newDesc = act.printText = "";
        return act;
    }

    static GameObject[] Slots(GameObject board, string tag, float y, params string[] names)
    {
        var slots = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            slots[i] = Go(names[i], board, 160 + i * 240, y, 120, 120, tag);
            slots[i].AddComponent<Image>();
            slots[i].AddComponent<Button>();
            Label(slots[i], names[i], "", 160 + i * 240, y, 120, 120);
        }
        return slots;
    }

    public static void Create()
    {
        cards = new Dictionary<string, DiaryObj>();
        var luis = Card("CH_Luis", "Luis", "Me, Luis.", ObjTypes_t.none, CharacterStatus_t.Luis);
        var bedroom = Card("S_Bedroom", "Bedroom", "My old bedroom, quiet as ever. The drawer by the bed is shut.", Scene, CharacterStatus_t.Luis);
        var hall = Card("S_Hall", "Hall", "A long, dark hall.", Scene, CharacterStatus_t.none);
        Card("T_Door", "Door", "A locked door.", Tool, Unexplored);
        Card("T_Drawer", "Drawer", "A shut drawer.", Tool, Unexplored).ContainerType = ContainerStatus_t.Closed;
        Card("T_Key", "Key", "A small brass key.", ObjTypes_t.none, CharacterStatus_t.none);
        Card("T_Bed", "Bed", "My unmade bed.", Tool, Unexplored);
        Card("R_Photo", "Photo", "A photo of my sister.", Reference, CharacterStatus_t.Luis);
        Card("R_Letter", "Letter", "Her last letter.", Reference, CharacterStatus_t.Luis);
        Card("T_Pen", "Pen", "My old pen.", Tool, CharacterStatus_t.Luis);
        Card("T_Lamp", "Lamp", "An unlit lamp.", Tool, Unexplored);
        Card("T_Mirror", "Mirror", "A tall mirror.", Tool, Unexplored);
        foreach (var id in new[] { "S_Bedroom", "R_Photo", "R_Letter", "T_Pen" }) cards[id].ParentObj = luis;
        foreach (var id in new[] { "S_Hall", "T_Door", "T_Drawer", "T_Key", "T_Bed" }) cards[id].ParentObj = bedroom;
        foreach (var id in new[] { "T_Lamp", "T_Mirror" }) cards[id].ParentObj = hall;

        var open = Act("I_OpenDrawer", "T_Drawer", Unexplored, "CH_Luis");
        open.printText = "<hi>The drawer slides open.";
        open.newIcon = Resources.Load<Texture>("iconos/drawer_open");
        open.newName = "Open drawer";
        open.newDesc = "An open, empty drawer.";
        open.newContType = ContainerStatus_t.Open;
        open.newStatus = CharacterStatus_t.Luis;
        var showKey = Act("II_ShowKey", "T_Key", any);
        showKey.printText = "Something glints inside: a key.";
        showKey.newStatus = Unexplored;
        showKey.newObjType = Tool;
        open.TriggerObj = showKey;
        var takeKey = Act("I_TakeKey", "T_Key", Unexplored, "CH_Luis");
        takeKey.printText = "I take the key.";
        takeKey.newParent = luis;
        takeKey.newStatus = CharacterStatus_t.Luis;
        var unlock = Act("I_UnlockDoor", "T_Door", Unexplored, "T_Key", CharacterStatus_t.Luis);
        unlock.printText = "The key turns and the door gives way.";
        unlock.newName = "Open door";
        unlock.newStatus = CharacterStatus_t.Luis;
        var keyStays = Act("II_KeyStays", "T_Key", any);
        keyStays.printText = "I leave the key in the lock.";
        keyStays.newParent = cards["T_Door"];
        keyStays.newStatus = Nobody;
        unlock.TriggerObj = keyStays;
        keyStays.TriggerObj = Act("II_ShowHall", "S_Hall", any);
        keyStays.TriggerObj.newStatus = Unexplored;
        var goHall = Act("I_GoHall", "S_Hall", any, "CH_Luis");
        goHall.Interaction = Interaction_t.go;
        goHall.newParent = luis;
        goHall.newStatus = CharacterStatus_t.Luis;
        Act("I_GoBedroom", "S_Bedroom", any, "CH_Luis").Interaction = Interaction_t.go;
        Act("I_Remember", "R_Photo", any, "CH_Luis").printText = "lock_memories";
        Act("I_Letter", "R_Letter", any, "R_Photo").printText = "unlock_memories";
        var penLock = Act("I_PenLock", "T_Pen", CharacterStatus_t.Luis, "CH_Luis");
        penLock.printText = "lock_scene";
        penLock.newStatus = Yadrel;
        var penUnlock = Act("I_PenUnlock", "T_Pen", Yadrel, "CH_Luis");
        penUnlock.printText = "unlock_scene";
        penUnlock.newStatus = CharacterStatus_t.Luis;
        var lamp = Act("I_Lamp", "S_Hall", any, "T_Lamp");
        lamp.printText = "new_pageThe lamp flickers on.";
        lamp.newIconLarge = Resources.Load<Texture>("backgrounds/hall_lit");
        lamp.newDesc = "The hall, lit at last.";
        var look = Act("I_LookMirror", "T_Mirror", Unexplored, "CH_Luis");
        look.printText = Mirror;
        look.newStatus = Yadrel;
        Act("I_EndMirror", "T_Mirror", Yadrel, "CH_Luis").printText = "<cen><end><play=finale>I close the diary.";

        var director = Go("Director", tag: "Director").AddComponent<Director>();
        director.firstScene = bedroom;
        director.CH_Luis = luis;
        director.availableFonts = Fonts;

        var board = Canvas("Board").gameObject;
        director.sceneSlots = Slots(board, "SceneSlot", 820, "SceneSlot1", "SceneSlot2", "SceneSlot3", "SceneSlot4", "SceneSlot5", "SceneSlot6");
        director.invSlots = Slots(board, "InventarySlot", 300, "Slot_Luis", "Slot_1", "Slot_2", "Slot_3", "Slot_4", "Slot_5", "Temp_1", "Temp_2");
        director.tempSlots = new[] { director.invSlots[6], director.invSlots[7] };
        luis.InventarySlot = director.invSlots[0];
        Button(board, "Filter_Inventary", "UI.inventary", 600, 450, director.ButtonClicked);
        Button(board, "Filter_Memories", "UI.thoughts", 960, 450, director.ButtonClicked);
        Button(board, "Filter_Locations", "UI.locations", 1320, 450, director.ButtonClicked);
        var note = Image(board, "Note", Color.white);
        Label(note.gameObject, "NoteText", "Hint.Drawer", 960, 560, 400);
        note.gameObject.SetActive(false);
        open.enableDisableObject = note.gameObject;
        Label(board, "DragHint", "UI.DragHint", 960, 150, 400, 40, "Button").gameObject.layer = LayerMask.NameToLayer("hint");
        Image(board, "Glow", new Color(1, 1, 0.8f, 0.3f)).tag = "Highlight";

        director.myCanvas = Canvas("Page");
        var page = director.myCanvas.gameObject;
        director.titleArea = Label(page, "Title", "", 480, 1000);
        director.sceneImage = Go("SceneImage", page, 480, 800, 400, 250).AddComponent<RawImage>();
        director.textArea = Label(page, "TextArea", "", 480, 600, 330).gameObject;
        director.textArea.SetActive(false);
        director.BackPageTip = Label(page, "BackPageTip", "UI.BackTip", 480, 60, 400);
        director.FrontPageTip = Label(page, "FrontPageTip", "UI.FrontTip", 480, 60, 400);
        director.BackPageTip.enabled = director.FrontPageTip.enabled = false;

        director.MenuCanvas = Canvas("MenuCanvas", false);
        var menu = director.MenuCanvas.gameObject;
        Label(menu, "Exploration", "", 960, 800, 400);
        Button(menu, "Resume", "UI.Resume", 960, 700, b => director.Menu(), "Button");
        Button(menu, "Options", "UI.Options", 960, 620, b => director.Options(), "Button");
        Button(menu, "Save", "UI.Save", 960, 540, b => director.SaveGame(), "Button");
        Button(menu, "Load", "UI.Load", 960, 460, b => director.LoadGame(), "Button");
        Button(menu, "QuitGame", "UI.Quit", 960, 380, b => director.Quit(), "Button");

        director.OptionsCanvas = Canvas("OptionsCanvas", false);
        var options = director.OptionsCanvas.gameObject;
        Label(options, "VolumeLabel", "UI.Volume", 700, 800, 300, 40, "Button");
        director.AudioVolumeSlider = Slider(options, "Volume", 0, 10, 1100, 800);
        Label(options, "ResolutionLabel", "UI.Resolution", 700, 700, 300, 40, "Button");
        director.ResolutionSlider = Slider(options, "Resolution", 0, 1, 1100, 700);
        director.ResolutionSlider.handleRect = (RectTransform)Go("Handle", director.ResolutionSlider.gameObject, 1100, 700).transform;
        director.ResolutionWindow = Label(options, "ResolutionWindow", "", 1100, 660);
        Button(options, "Windowed", "UI.Windowed", 700, 600, b => director.WindowedSwitch(), "Button");
        director.fullScreenToggle = Go("FullScreen", options, 1100, 600).AddComponent<Toggle>();
        Button(options, "Shadows", "UI.Shadows", 700, 500, b => director.ToggleShadows(), "Button");
        director.shadowToggle = Go("ShadowToggle", options, 1100, 500).AddComponent<Toggle>();
        Button(options, "Close", "UI.Close", 960, 380, b => director.CloseOptions(), "Button");

        director.loadTransition = Image(Canvas("LoadCanvas").gameObject, "LoadTransition", Color.black);
        director.loadTransition.enabled = false;

        director.hojaAnimacion = Page("Hoja1");
        director.hojaAnimacion2 = Page("Hoja2");
        director.renderText1 = new RenderTexture(1024, 1024);
        director.renderText2 = new RenderTexture(1024, 1024);
        director.emptyPage = new Material((Shader)null);
        director.diarioCamera = Go("DiaryCamera").AddComponent<Camera>();
        director.diarioCamera.targetTexture = director.renderText1;
        director.diarioCamera.gameObject.AddComponent<CameraControl>().bookTexture = director.renderText1;
        var card = Go("Tarjeta", tag: "Draggable").AsPrefab();
        Go("grid", card).AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        director.Tarjeta = card.transform;
        director.particleInteraction = Go("ParticleInteraction").AddComponent<ParticleSystem>();
        director.particleDeny = Go("ParticleDeny").AddComponent<ParticleSystem>();
        Go("R_empty");
        director.gameMusic = Go("GameMusic").AddComponent<AudioSource>();
        director.gameMusic.clip = new AudioClip("diary");
        director.gameMusic.Play();
        director.audioClips = new[] { new AudioClip("finale") };

        var camera = Go("Main Camera", tag: "MainCamera");
        camera.AddComponent<Camera>();
        var fade = camera.AddComponent<FadeOut>();
        fade.FadeImg = Image(Canvas("FadeCanvas").gameObject, "Fade", Color.black);
        fade.LoadingBar = new Image[0];
        var blur = camera.AddComponent<CameraBlur>();
        blur.enabled = false;
        Set(blur, "postprocessMaterial", new Material(new Shader("Custom/Blur")));
        Set(blur, "postprocessMaterialMobile", new Material(Shader.Find("Custom/Blur")));
        camera.AddComponent<CameraResolution>();
    }

    // A diary page that turns: the clip "Abrir" and the mesh "polymsh".
    static Transform Page(string name)
    {
        var page = Go(name);
        page.AddComponent<Animation>();
        Go("polymsh", page).AddComponent<SkinnedMeshRenderer>();
        return page.transform;
    }
}
