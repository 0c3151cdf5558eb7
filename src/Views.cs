/*
 * Builds the game's object hierarchy in code. Load runs Prefabs first, since GameManager, Rank and
 * Finish take entries from its dictionary. It then builds an inactive UICamera root with managers,
 * overlays and one inactive child per screen, and activates the root last so components wake with
 * their fields already set. Static fields carry state between builders: UICamera parents every
 * screen and receives shared button messages, and the labels and TitleGift made in Title are read
 * by Gift, Shop and GiftDetail, so Title runs before them. Handlers are wired as message-name
 * strings, so renaming a handler gives no compile error.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SixMap;

/// <summary>
/// The views in code, in their plainest working form: what the editor would load from the first
/// scene and the prefabs. Each object holds only what the scripts look up, its public fields wired
/// as the editor would, every button a tk2dUIItem. Art is a blank placeholder.
/// Everything is built inactive and wired first, so Awake and OnEnable see wired fields.
/// </summary>
public static class Views
{
    /// <summary>
    /// Sprite names the code sets on the skin collections: the numbers and their merge effects.
    /// </summary>
    static readonly string[] SkinSprites = { "1", "2", "3", "4", "5", "6", "7", "1c", "2c", "3c", "4c", "5c", "6c", "7c" };
    /// <summary>
    /// Sizes the skin collections, the Ex clips, the BG prefabs and the skin screen's icon and
    /// background arrays. Skin also casts each index from 0 to 4 to SkinCtrl.SkinType, so changing
    /// this value changes all of them together.
    /// </summary>
    const int SkinCount = 5;

    /// <summary>
    /// Set once in Load before any screen builder runs. Screen parents each screen under it, and
    /// PieceButton and several Title buttons send their messages to it, so calling those helpers
    /// before Load would dereference null.
    /// </summary>
    static GameObject UICamera;

    /// <summary>
    /// Loads the first view as Unity would load the first scene, and returns UICamera.
    /// </summary>
    public static GameObject Load()
    {
        // Prefabs run first because MapPrefab below, Rank and Finish read entries from this
        // dictionary by key. A missing key would throw KeyNotFoundException.
        Dictionary<string, GameObject> prefabs = Prefabs();

        // The root starts inactive, so no component added to it or its children gets Awake or
        // OnEnable until the SetActive call at the end of Load.
        UICamera = Root("UICamera");
        Camera cam = UICamera.AddComponent<Camera>();
        DateSetting.SetPositionZ(UICamera.transform, -10);
        GameManager gm = UICamera.AddComponent<GameManager>();
        gm.UICamera = cam;
        gm.MapPrefab = prefabs["Map"].GetComponent<Map>();
        // One collection per skin index, each given the same SkinSprites array instance.
        // Map_share's Num setter therefore finds its sprite under any skin: Num = 7 asks for "7",
        // while Num = 0 only hides the renderer and never looks a name up.
        gm.Skins = new tk2dSpriteCollectionData[SkinCount];
        for (int i = 0; i < SkinCount; i++)
        {
            gm.Skins[i] = Collection(UICamera.transform, "Skin" + i, SkinSprites);
        }
        MusicCtrl music = UICamera.AddComponent<MusicCtrl>();
        // Each clip is one second long: 44100 samples on one channel at 44100 Hz. The Ex count
        // follows SkinCount, which is also the number of effect prefabs, Ex0 to Ex4.
        music.AudioCp = Clips("Cp", 12);
        music.AudioEx = Clips("Ex", SkinCount);
        music.AudioBGM = Clips("BGM", 2);
        UIEvents events = UICamera.AddComponent<UIEvents>();
        events.UICamera = cam;
        UICamera.AddComponent<GameEggsCtrl>();
        UICamera.AddComponent<GameAddSet>();
        UICamera.AddComponent<tk2dUIManager>();

        // The Tips overlay stays active while its Toast child starts hidden. The toast's
        // CanvasGroup and Text are wired into TipsCtrl before either wakes.
        GameObject tips = Obj("Tips", UICamera.transform, 0, 0, -5);
        gm.Tips = tips.AddComponent<TipsCtrl>();
        GameObject toast = Obj("Toast", tips.transform);
        gm.Tips.cg = toast.AddComponent<CanvasGroup>();
        gm.Tips.t = Obj("t", toast.transform).AddComponent<Text>();
        toast.SetActive(false);

        // The loading overlay is wired and then deactivated as a whole. GameManager keeps it
        // through its Loading field.
        GameObject loading = Obj("Loading", UICamera.transform, 0, 0, -6);
        Loading ld = loading.AddComponent<Loading>();
        ld.Loadim = Sprite("Loadim", loading.transform).gameObject;
        ld.Cover = Obj("Cover", loading.transform).AddComponent<SpriteRenderer>();
        loading.SetActive(false);
        gm.Loading = loading;

        // Screen order matters: Title must come before Shop and GiftDetail, because Title fills
        // GiftTime, ShopGiftTime and TitleGift, which Gift and GiftDetail read. Title also returns
        // the sound button's sprite for MusicCtrl.
        Login();
        music.SPsound = Title();
        Classic();
        Battle();
        Rank(prefabs);
        Skin();
        DataScene();
        ShareUrl();
        Shop();
        Exchange();
        Finish(prefabs);
        GiftDetail();
        VersionInfo();
        Exit();
        ReLogin();

        // Activating the root wakes the camera's components and every active descendant. Each
        // screen keeps its own inactive flag, so all screens stay hidden until something activates
        // them.
        UICamera.SetActive(true);
        return UICamera;
    }

    #region 工具
    /// <summary>
    /// Prefab roots and UICamera start inactive. Children parented under an inactive root stay
    /// inactive in the hierarchy whatever their own flag.
    /// </summary>
    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's transform local to the
    /// parent, so x, y and z are offsets from the parent, 0 by default.
    /// </summary>
    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The object is named after the enum value, so SceneName.Login gives "Login". It is
    /// deactivated after parenting, so it stays hidden even once UICamera is active.
    /// </summary>
    static GameObject Screen(GameManager.SceneName sn)
    {
        GameObject go = Obj(sn.ToString(), UICamera.transform);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The MeshRenderer sits on the same object as the tk2dSprite; Map_share reaches it through
    /// GetComponent&lt;Renderer&gt;() to show or hide the number.
    /// </summary>
    static tk2dSprite Sprite(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = Obj(name, parent, x, y);
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<tk2dSprite>();
    }

    static TextMesh Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
    {
        TextMesh tm = Obj(name, parent, x, y).AddComponent<TextMesh>();
        tm.text = text;
        return tm;
    }

    /// <summary>
    /// The label's object is named after the id, so DataID.CoinNum gives "CoinNum". It carries a
    /// CheckData with that id, and its text starts empty.
    /// </summary>
    static TextMesh Data(Transform parent, GameManager.DataID id, float x = 0, float y = 0)
    {
        TextMesh tm = Label(id.ToString(), parent, "", x, y);
        tm.gameObject.AddComponent<CheckData>().id = id;
        return tm;
    }

    /// <summary>
    /// A button: a sprite with a collider that sends down to and click to target.
    /// </summary>
    static tk2dUIItem Button(string name, Transform parent, GameObject target, string click, string down = "BtnDown", float x = 0, float y = 0)
    {
        // The BoxCollider keeps its default size except where PieceButton resizes it. Passing null
        // for down, as Title's camera-bound buttons do, leaves the item without a down message
        // name.
        tk2dSprite sp = Sprite(name, parent, x, y);
        sp.gameObject.AddComponent<BoxCollider>();
        tk2dUIItem item = sp.gameObject.AddComponent<tk2dUIItem>();
        item.sendMessageTarget = target;
        item.SendMessageOnDownMethodName = down;
        item.SendMessageOnClickMethodName = click;
        return item;
    }

    /// <summary>
    /// Each handler string is both the button's name and its click message. Buttons stack 0.5 units
    /// apart downward, so the third handler sits at y = -1. Names may repeat under different
    /// parents, as "Close" does on several screens.
    /// </summary>
    static void Buttons(Transform parent, GameObject target, params string[] handlers)
    {
        for (int i = 0; i < handlers.Length; i++)
        {
            Button(handlers[i], parent, target, handlers[i], "BtnDown", 0, -0.5f * i);
        }
    }

    /// <summary>
    /// The listener is called with the field's text when editing ends.
    /// </summary>
    static InputField Field(string name, Transform parent, System.Action<string> onEndEdit)
    {
        InputField input = Obj(name, parent).AddComponent<InputField>();
        input.onEndEdit.AddListener(onEndEdit);
        return input;
    }

    static tk2dSpriteCollectionData Collection(Transform parent, string name, string[] names)
    {
        // The names array is assigned, not copied, so all five skin collections share one array
        // and a change to it shows in every skin.
        tk2dSpriteCollectionData data = Obj(name, parent).AddComponent<tk2dSpriteCollectionData>();
        data.spriteNames = names;
        return data;
    }

    static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
        {
            // Clip names count up from name + 0, so Clips("Cp", 12) makes Cp0 to Cp11.
            clips[i] = AudioClip.Create(name + i, 44100, 1, 44100, false);
        }
        return clips;
    }

    static Sprite BlankSprite(string name)
    {
        // A 4x4 texture, with the rect covering all of it and the pivot at its centre.
        Sprite sp = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sp.name = name;
        return sp;
    }

    /// <summary>
    /// A DailyGift button: the gift icon with its animator; both count-down labels are shared.
    /// </summary>
    static DailyGift Gift(string name, Transform parent, GameObject target, string click, string down)
    {
        // Reads the static GiftTime and ShopGiftTime, so it may only run after Title has created
        // both labels; before that both fields would be null. Every DailyGift built here shares
        // the same two TextMesh objects.
        tk2dUIItem item = Button(name, parent, target, click, down);
        item.gameObject.AddComponent<tk2dSpriteAnimator>();
        DailyGift gift = item.gameObject.AddComponent<DailyGift>();
        gift.LeftTime = GiftTime;
        gift.shopLeftTime = ShopGiftTime;
        return gift;
    }
    /// <summary>
    /// Both labels are created in Title and later reparented: GiftTime under TitleGift,
    /// ShopGiftTime under the shop's gift button. TitleGift is also the click target of
    /// GiftDetail's buttons.
    /// </summary>
    static TextMesh GiftTime, ShopGiftTime;
    static DailyGift TitleGift;

    /// <summary>
    /// The current piece: two hexes, the light of a pair and the button that drags and turns it.
    /// </summary>
    static RandomHex Piece(Transform parent, string name, float y, bool opponent, GameObject rubbishAnim)
    {
        // The piece object is inactive in itself, so it stays hidden when its screen is shown and
        // its components wait until something activates it.
        GameObject go = Obj(name, parent, 0, y);
        go.SetActive(false);
        RandomHex rh = go.AddComponent<RandomHex>();
        rh.bo_Opponent = opponent;
        rh.mHex = new Hexagon[2];
        for (int i = 0; i < 2; i++)
        {
            tk2dSprite sp = Sprite("Hex" + i, go.transform);
            rh.mHex[i] = sp.gameObject.AddComponent<Hexagon>();
            rh.mHex[i].tk2dsp = sp;
        }
        rh.Hex_Light = Sprite("Hex_Light", go.transform).gameObject;
        // Only the opponent's piece gets a bare collider with no tk2dUIItem, so it sends no
        // messages. The player's piece gets a PieceButton one unit below, at local z -1.
        if (opponent)
        {
            rh.BtnCtrl = Obj("BtnCtrl", go.transform);
            rh.BtnCtrl.AddComponent<BoxCollider>();
        }
        else
        {
            rh.BtnCtrl = PieceButton("Piece", go.transform, 0, -1).gameObject;
        }
        rh.RubbishAnim = rubbishAnim;
        // Found by child name, so RubbishAnim must create children named exactly rubbish1 and
        // rubbish2. Otherwise Find returns null and .gameObject throws.
        rh.rubbish1 = rubbishAnim.transform.Find("rubbish1").gameObject;
        rh.rubbish2 = rubbishAnim.transform.Find("rubbish2").gameObject;
        return rh;
    }

    static tk2dUIItem PieceButton(string name, Transform parent, float y, float z)
    {
        // Sends its down, click and up messages to UICamera rather than to the screen, through a
        // 2x2 collider of zero depth.
        tk2dUIItem item = Button(name, parent, UICamera, "RandomHexBtnClick", "RandomHexBtnDown", 0, y);
        DateSetting.SetLocalPositionZ(item.transform, z);
        item.GetComponent<BoxCollider>().size = new Vector3(2, 2, 0);
        item.SendMessageOnUpMethodName = "RandomHexBtnUp";
        return item;
    }

    static GameObject RubbishAnim(Transform parent)
    {
        GameObject go = Obj("RubbishAnim", parent);
        go.AddComponent<Animation>();
        Sprite("rubbish1", go.transform);
        Sprite("rubbish2", go.transform);
        return go;
    }

    static void Eggs(Transform parent)
    {
        // All four eggs share one position. Only Egg1 to Egg3 get a ParticleSystem, and the IDs
        // run from 0 to 3, matching the name index.
        for (int i = 0; i < 4; i++)
        {
            GameObject egg = Sprite("Egg" + i, parent, -2.8f, 5f).gameObject;
            if (i > 0) egg.AddComponent<ParticleSystem>();
            egg.AddComponent<GameEggs>().ID = i;
        }
    }

    static TeachCtrl Teach(Transform parent)
    {
        // Inactive in itself at local z -2, so the tutorial stays hidden until activated. Its
        // label sits 3.5 units up.
        GameObject go = Obj("Teach", parent, 0, 0, -2);
        go.SetActive(false);
        go.AddComponent<Animation>();
        TeachCtrl teach = go.AddComponent<TeachCtrl>();
        teach.Finger = Obj("Finger", go.transform).AddComponent<SpriteRenderer>();
        teach.click = Obj("click", go.transform).AddComponent<SpriteRenderer>();
        teach.click.gameObject.AddComponent<Animation>();
        teach.t = Label("t", go.transform, "", 0, 3.5f);
        return teach;
    }
    #endregion

    #region 预制体
    static Dictionary<string, GameObject> Prefabs()
    {
        Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // Each prefab root comes from Root, so it is inactive, has no parent and is never
        // activated in Load.
        GameObject cell = Root("Map");
        cell.AddComponent<BoxCollider>();
        Map map = cell.AddComponent<Map>();
        map.tk2dsp = Sprite("bg", cell.transform);
        map.numsp = Sprite("num", cell.transform);
        // The number renderer starts disabled, the same state that Map_share's Num setter leaves
        // for 0.
        map.numsp.GetComponent<Renderer>().enabled = false;
        prefabs["Map"] = cell;

        GameObject share = Root("Map_share");
        share.AddComponent<Map_share>().numsp = Sprite("num", share.transform);
        share.GetComponent<Map_share>().numsp.GetComponent<Renderer>().enabled = false;
        prefabs["Map_share"] = share;

        GameObject score = Root("AddScore");
        AddScore add = score.AddComponent<AddScore>();
        add.gt = Label("gt", score.transform);
        add.TRm = new Material(Shader.Find("Particles/Additive"));
        // Eight combo sprites starting from combo2: index i becomes "combo" + (i + 2), so index 0
        // is combo2 and index 7 is combo9.
        add.combosp = new Sprite[8];
        for (int i = 0; i < add.combosp.Length; i++)
        {
            add.combosp[i] = BlankSprite("combo" + (i + 2));
        }
        add.ComboSp = Obj("ComboSp", score.transform).AddComponent<SpriteRenderer>();
        add.ComboSp.enabled = false;
        score.AddComponent<Rigidbody>();
        score.AddComponent<TrailRenderer>().enabled = false;
        score.AddComponent<ParticleSystem>();
        prefabs["AddScore"] = score;

        // Keys carry a folder-like prefix, from "BG/BG0" to "BG/BG4", one per skin index.
        for (int i = 0; i < SkinCount; i++)
        {
            GameObject bg = Root("BG" + i);
            bg.AddComponent<SpriteRenderer>();
            prefabs["BG/BG" + i] = bg;
        }

        GameObject compose = Root("Compose");
        compose.AddComponent<MeshRenderer>();
        compose.AddComponent<tk2dSprite>();
        compose.AddComponent<tk2dSpriteAnimator>();
        compose.AddComponent<Compose>();
        prefabs["Compose"] = compose;

        // The three Ex children of Ex0 start at scale zero.
        GameObject ex0 = Root("Ex0");
        Ex0 e0 = ex0.AddComponent<Ex0>();
        e0.Ex = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            e0.Ex[i] = Sprite("Ex" + i, ex0.transform).gameObject;
            e0.Ex[i].transform.localScale = Vector3.zero;
        }
        prefabs["Ex0"] = ex0;
        // Ex1 to Ex4 are empty roots holding only the effect component added by type. Together
        // with Ex0 they make five effect prefabs.
        System.Type[] effects = { typeof(Ex1), typeof(Ex2), typeof(Ex3), typeof(Ex4) };
        for (int i = 0; i < effects.Length; i++)
        {
            prefabs["Ex" + (i + 1)] = Root("Ex" + (i + 1));
            prefabs["Ex" + (i + 1)].AddComponent(effects[i]);
        }

        GameObject star = Root("Star");
        StarExplain se = star.AddComponent<StarExplain>();
        // Star points at the Ex1 prefab, so it has to be built after the loop that creates it.
        se.Ex = prefabs["Ex1"];
        se.ExPos = Obj("ExPos", star.transform).transform;
        se.ExPos.gameObject.AddComponent<SpriteRenderer>();
        prefabs["Star"] = star;

        GameObject row = Root("RankPlayer");
        RankPlayer rp = row.AddComponent<RankPlayer>();
        rp.gender = Sprite("gender", row.transform);
        rp.headim = Obj("headim", row.transform).AddComponent<Image>();
        rp.rank = Label("rank", row.transform);
        rp.name = Label("name", row.transform);
        rp.score = Label("score", row.transform);
        prefabs["RankPlayer"] = row;

        // Every prefab is registered with EngineHost under the same key it has in the dictionary.
        foreach (KeyValuePair<string, GameObject> p in prefabs)
        {
            EngineHost.RegisterPrefab(p.Key, p.Value);
        }
        return prefabs;
    }
    #endregion

    #region 场景
    static void Login()
    {
        // All buttons here send their messages to the screen object itself, where LoginCtrl sits.
        GameObject s = Screen(GameManager.SceneName.Login);
        LoginCtrl login = s.AddComponent<LoginCtrl>();
        Label("title", s.transform, "六边形消除", 0, 3);
        Buttons(s.transform, s, "StartGame", "EnterGame", "OpenGuestTip", "OpenLogin1", "OpenLogin2");
        // The guest tip starts at scale zero, so it is invisible though active. Its button also
        // targets the screen.
        login.GuestTip = Obj("GuestTip", s.transform, 0, -2);
        login.GuestTip.transform.localScale = Vector3.zero;
        Label("tip", login.GuestTip.transform, "游客登录的进度只保存在本机");
        Buttons(login.GuestTip.transform, s, "LocalEnterTipEnterMain");
    }

    /// <summary>
    /// Returns the sound button's sprite, which MusicCtrl shows.
    /// </summary>
    static tk2dSprite Title()
    {
        GameObject s = Screen(GameManager.SceneName.Title);
        TitleCtrl title = s.AddComponent<TitleCtrl>();
        // Most title buttons message the screen's TitleCtrl. The VersionInfo, ReLogin, sound and
        // gift-detail buttons send to UICamera with no down message. The first two and GiftDetail
        // share the click Btn_OpenScene and carry the names of SceneName screens.
        Buttons(s.transform, s, "ClassicClick", "BattleClick", "OpenRank", "OpenSkin", "OpenData", "OpenShareUrl", "OpenShop", "OpenExchange", "ShowVideo");
        Button("VersionInfo", s.transform, UICamera, "Btn_OpenScene", null);
        Button("ReLogin", s.transform, UICamera, "Btn_OpenScene", null);
        tk2dSprite sound = Button("Btn_Sounds", s.transform, UICamera, "Btn_Sounds", null).GetComponent<tk2dSprite>();
        Data(s.transform, GameManager.DataID.MyName);
        Data(s.transform, GameManager.DataID.CoinNum);
        Data(s.transform, GameManager.DataID.ClassicRecord);
        Data(s.transform, GameManager.DataID.ClassisStarNum);
        Data(s.transform, GameManager.DataID.PKScore);

        // Both count-down labels are created before the first Gift call, which reads them.
        GiftTime = Label("GiftTime", s.transform);
        ShopGiftTime = Label("ShopGiftTime", s.transform);
        TitleGift = Gift("GiftDetail", s.transform, UICamera, "Btn_OpenScene", null);
        // GiftTime moves under the gift-detail button and keeps its zero local offset, because
        // worldPositionStays is false.
        GiftTime.transform.SetParent(TitleGift.transform, false);
        // This gift button has a null message target and starts hidden.
        title.gift = Gift("GetDailyGift", s.transform, null, "GetDailyGift", "BtnDown").gameObject;
        title.gift.SetActive(false);

        title.Teach = Teach(s.transform);
        Label("hint", title.Teach.transform, "点击经典模式开始游戏");
        // MatchScene starts hidden, while ShowTrial stays active.
        title.MatchScene = Obj("MatchScene", s.transform);
        Label("t", title.MatchScene.transform, "正在匹配对手...");
        title.MatchScene.SetActive(false);
        title.ShowTrial = Obj("ShowTrial", s.transform);
        return sound;
    }

    static void Classic()
    {
        GameObject s = Screen(GameManager.SceneName.Classic);
        ClassicCtrl classic = s.AddComponent<ClassicCtrl>();
        // The circle, the rubbish button and the piece all sit at y = -3.6.
        classic.HexCircle = Sprite("HexCircle", s.transform, 0, -3.6f).gameObject;
        classic.MapCollection = Obj("MapCollection", s.transform).transform;
        Data(s.transform, GameManager.DataID.CurrentScore, 0, 4.8f);
        Data(s.transform, GameManager.DataID.ClassicRecord, 2, 4.8f);
        Data(s.transform, GameManager.DataID.CurrentStarNum, -2, 4.8f);

        GameObject back = Button("Btn_Back", s.transform, s, "Btn_Back").gameObject;
        GameObject rubbish = Button("Btn_Rubbish", s.transform, s, "Btn_Rubbish", "BtnDown", 2.3f, -3.6f).gameObject;
        // RBObj has three slots under the rubbish button: slot 0 holds the RubbishNum label, slot
        // 2 a text label, and slot 1 stays empty.
        classic.RBAnim = Obj("RBAnim", rubbish.transform);
        classic.RBicon = Sprite("RBicon", rubbish.transform);
        classic.RBObj = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            classic.RBObj[i] = Obj("RB" + i, rubbish.transform);
        }
        Data(classic.RBObj[0].transform, GameManager.DataID.RubbishNum);
        Label("ad", classic.RBObj[2].transform, "看视频");

        // The player's piece gets its own RubbishAnim under the rubbish button, so Piece can find
        // rubbish1 and rubbish2 there.
        classic.rh = Piece(s.transform, "rh", -3.6f, false, RubbishAnim(rubbish.transform));

        classic.Teach = Teach(s.transform);
        classic.Teach.Btn_back = back;
        classic.Teach.Btn_Rubbish = rubbish;
        // Both tutorial piece buttons overlap at y = -3.6 under Teach. The second keeps only a
        // click, RandomHexBtnClick2, with its down and up messages cleared.
        classic.Teach.BtnHex1 = PieceButton("BtnHex1", classic.Teach.transform, -3.6f, 0).gameObject;
        tk2dUIItem hex2 = PieceButton("BtnHex2", classic.Teach.transform, -3.6f, 0);
        hex2.SendMessageOnDownMethodName = null;
        hex2.SendMessageOnUpMethodName = null;
        hex2.SendMessageOnClickMethodName = "RandomHexBtnClick2";
        classic.Teach.BtnHex2 = hex2.gameObject;

        classic.StarEx = Obj("StarEx", s.transform);
        classic.StarEx.SetActive(false);
        classic.removeAD = Button("RemoveAD", s.transform, s, "RemoveAD").gameObject;

        // The resurrection board sits at z -3 and starts hidden, with its countdown label starting
        // at 5.
        classic.ResurrectionBoard = Obj("ResurrectionBoard", s.transform, 0, 0, -3);
        classic.TRt = Label("TRt", classic.ResurrectionBoard.transform, "5");
        classic.TRB = Label("TRB", classic.ResurrectionBoard.transform);
        classic.Circle = Obj("Circle", classic.ResurrectionBoard.transform).AddComponent<Image>();
        Button("Btn_Resurrection", classic.ResurrectionBoard.transform, s, "Btn_Resurrection");
        classic.ResurrectionBoard.SetActive(false);
        Eggs(s.transform);
    }

    static void Battle()
    {
        GameObject s = Screen(GameManager.SceneName.Battle);
        // BattlePlayer and BattleCtrl share the screen object and are linked through BP.
        BattlePlayer bp = s.AddComponent<BattlePlayer>();
        BattleCtrl battle = s.AddComponent<BattleCtrl>();
        battle.BP = bp;
        // Player1 sits at the bottom left and Player2 at the top right. Each has two clipped
        // sprites named Hp0 and Hp1 and a score label: the player's own 0.5 above its sprite, the
        // opponent's 0.5 below.
        battle.Player1 = Sprite("Player1", s.transform, -2.3f, -4.8f).transform;
        battle.Player2 = Sprite("Player2", s.transform, 2.3f, 4.8f).transform;
        battle.P1HeadIm = Obj("P1HeadIm", battle.Player1).AddComponent<Image>();
        battle.T_P1hp = Label("T_P1hp", battle.Player1);
        battle.T_P2hp = Label("T_P2hp", battle.Player2);
        battle.HpClipped1 = new tk2dClippedSprite[2];
        battle.HpClipped2 = new tk2dClippedSprite[2];
        for (int i = 0; i < 2; i++)
        {
            battle.HpClipped1[i] = Obj("Hp" + i, battle.Player1).AddComponent<tk2dClippedSprite>();
            battle.HpClipped2[i] = Obj("Hp" + i, battle.Player2).AddComponent<tk2dClippedSprite>();
        }
        Data(battle.Player1, GameManager.DataID.CurrentScore, 0, 0.5f);
        Data(battle.Player2, GameManager.DataID.OpponentScore, 0, -0.5f);
        battle.HexCircle = Sprite("HexCircle", s.transform, 0, -3.6f).gameObject;
        // The second circle at y = 3.9 lines up with the opponent's piece rh2.
        battle.HexCircle2 = Sprite("HexCircle2", s.transform, 0, 3.9f).gameObject;
        battle.MapCollection = Obj("MapCollection", s.transform).transform;
        battle.TLCT = Label("TLCT", s.transform);
        battle.T_lefttime = Label("T_lefttime", s.transform);
        DateSetting.SetLocalScaleY(battle.T_lefttime.transform, 0);

        GameObject rubbish = Button("Btn_Rubbish", s.transform, s, "Btn_Rubbish", "BtnDown", 2.3f, -3.6f).gameObject;
        battle.NeedGold = Label("NeedGold", rubbish.transform);
        Button("Btn_Back", s.transform, s, "Btn_Back");
        battle.rh = Piece(s.transform, "rh", -3.6f, false, RubbishAnim(rubbish.transform));
        // The opponent's piece is built with opponent true, so it gets the bare collider, and its
        // RubbishAnim sits under Player2.
        battle.rh2 = Piece(s.transform, "rh2", 3.9f, true, RubbishAnim(battle.Player2));
        Eggs(s.transform);
    }

    static void Rank(Dictionary<string, GameObject> prefabs)
    {
        GameObject s = Screen(GameManager.SceneName.Rank);
        RankCtrl rank = s.AddComponent<RankCtrl>();
        rank.ull = Obj("ull", s.transform).AddComponent<tk2dUIScrollableArea>();
        rank.rp = prefabs["RankPlayer"].GetComponent<RankPlayer>();
        // The classic and battle contents both hang under the scrollable area.
        rank.ClassicContent = Obj("ClassicContent", rank.ull.transform).transform;
        rank.BattleContent = Obj("BattleContent", rank.ull.transform).transform;
        rank.MyRank = Label("MyRank", s.transform, "", -1, -4.5f);
        rank.MyScore = Label("MyScore", s.transform, "", 1, -4.5f);
        rank.Btn_showC = Button("ShowClassicRank", s.transform, s, "ShowClassicRank").GetComponent<tk2dSprite>();
        rank.Btn_showB = Button("ShowBattleRank", s.transform, s, "ShowBattleRank").GetComponent<tk2dSprite>();
        Buttons(s.transform, s, "ShowBattleRank2", "Close");
        rank.choose = Obj("choose", s.transform).transform;
    }

    static void Skin()
    {
        GameObject s = Screen(GameManager.SceneName.Skin);
        SkinCtrl skin = s.AddComponent<SkinCtrl>();
        skin.Title = Obj("Title", s.transform);
        skin.title1 = Label("title1", skin.Title.transform, "黑\n色\n经\n典");
        skin.title2 = Label("title2", skin.Title.transform, "h e i s e j i n g d i a n");
        skin.uimask = Obj("uimask", skin.Title.transform).AddComponent<tk2dUIMask>();
        skin.SkinIcon = new GameObject[SkinCount];
        skin.SkinBG = new Sprite[SkinCount];
        for (int i = 0; i < SkinCount; i++)
        {
            // Icons are named "0" to "4", spaced one unit apart from x = -2 to 2, and all click
            // Btn_ShowSkin. Each sign carries the matching SkinType, so icon 3 gets
            // (SkinCtrl.SkinType)3.
            skin.SkinIcon[i] = Button(i.ToString(), s.transform, s, "Btn_ShowSkin", "BtnDown", -2 + i, -3).gameObject;
            skin.SkinBG[i] = BlankSprite("SkinBG" + i);
            tk2dSprite sign = Sprite("SkinSign", skin.SkinIcon[i].transform);
            sign.gameObject.AddComponent<SkinSign>().st = (SkinCtrl.SkinType)i;
        }
        skin.ShowBG = Obj("ShowBG", s.transform).AddComponent<SpriteRenderer>();
        skin.NeedGold = Label("NeedGold", s.transform);
        skin.TrialTime = Label("TrialTime", s.transform);
        Buttons(s.transform, s, "Btn_Skin", "Close", "OpenShareUrl");
        // Find looks up a direct child by name, so this line must follow the Buttons call that
        // creates Btn_Skin.
        skin.Btn_title = Label("Btn_title", s.transform.Find("Btn_Skin"));
        skin.choose = Obj("choose", s.transform).transform;
        skin.use = Obj("use", s.transform).transform;
    }

    static void DataScene()
    {
        GameObject s = Screen(GameManager.SceneName.DataScene);
        DataScene data = s.AddComponent<DataScene>();
        data.Board1 = Obj("Board1", s.transform);
        data.Board2 = Obj("Board2", s.transform);
        Transform board = data.Board2.transform;
        data.EditorMode = Obj("EditorMode", board);
        data.CommonMode = Obj("CommonMode", board);
        // Editor mode holds only the check button, and common mode holds the edit and close
        // buttons; both sit under Board2.
        Buttons(data.EditorMode.transform, s, "CheckClick");
        Buttons(data.CommonMode.transform, s, "EditorClick", "Close");
        data.NameMask = Obj("NameMask", board).AddComponent<Mask>();
        // The end-edit listeners are the DataScene's own methods, bound as delegates.
        data.EditorName = Field("EditorName", board, data.NameEditorEnd);
        data.EditorAge = Field("EditorAge", board, data.AgeEditorEnd);
        data.Btn_Gender = Button("ChangeGender", board, s, "ChangeGender").GetComponent<tk2dSprite>();
        Data(data.CommonMode.transform, GameManager.DataID.MyName);
        Data(data.CommonMode.transform, GameManager.DataID.MyAge);
        // The gender data label also carries a tk2dSprite.
        Data(data.CommonMode.transform, GameManager.DataID.MyGender).gameObject.AddComponent<tk2dSprite>();
    }

    static void ShareUrl()
    {
        GameObject s = Screen(GameManager.SceneName.ShareUrl);
        ShareUrl share = s.AddComponent<ShareUrl>();
        share.board = Sprite("board", s.transform);
        Transform board = share.board.transform;
        // The share board starts at scale zero, so everything under it is invisible until it is
        // scaled up.
        board.localScale = Vector3.zero;
        share.Line = Obj("Line", board).transform;
        share.MyID = Label("MyID", board);
        share.Turl = Label("Turl", board);
        Buttons(board, s, "ShowPage1", "ShowPage2", "Copy", "Share", "Close");
        // Page 0 holds the share statistics labels. Page 1 holds the target ID field and the
        // reward button, whose collider and label are stored separately.
        share.Page = new GameObject[] { Obj("Page1", board), Obj("Page2", board) };
        share.Tsharegold = Label("Tsharegold", share.Page[0].transform);
        share.Tsharetotalgold = Label("Tsharetotalgold", share.Page[0].transform);
        share.Tsharenum = Label("Tsharenum", share.Page[0].transform);
        share.Tsharereward = Label("Tsharereward", share.Page[0].transform);
        share.InputTargetID = Field("InputTargetID", share.Page[1].transform, share.EditorTargetID);
        tk2dUIItem reward = Button("Btn_RewardClick", share.Page[1].transform, s, "Btn_RewardClick");
        share.Btn_GetReward = reward.GetComponent<BoxCollider>();
        share.TGetReward = Label("TGetReward", reward.transform);
    }

    static void Shop()
    {
        GameObject s = Screen(GameManager.SceneName.Shop);
        ShopCtrl shop = s.AddComponent<ShopCtrl>();
        shop.board = Obj("board", s.transform);
        shop.board.transform.localScale = Vector3.zero;
        // Five buy buttons named by these strings, all sending Btn_Buy to the screen. They share
        // one position, since Button is called without offsets.
        foreach (string pack in new string[] { "6", "12", "18", "30", "98" })
        {
            Button(pack, shop.board.transform, s, "Btn_Buy");
        }
        Buttons(shop.board.transform, s, "Close");
        Data(shop.board.transform, GameManager.DataID.CoinNum);
        shop.tip = Obj("tip", s.transform);
        Buttons(shop.tip.transform, s, "Yes");
        shop.tip.SetActive(false);
        DailyGift gift = Gift("ShopGift", shop.board.transform, null, "GetGiftBtn", "BtnDown");
        // ShopGiftTime moves under the shop gift. Bt_Gift keeps the shop gift at index 0 and the
        // hidden daily gift at index 1.
        ShopGiftTime.transform.SetParent(gift.transform, false);
        DailyGift adGift = Gift("GetDailyGift", shop.board.transform, null, "GetDailyGift", "BtnDown");
        adGift.gameObject.SetActive(false);
        shop.Bt_Gift = new DailyGift[] { gift, adGift };
    }

    static void Exchange()
    {
        GameObject s = Screen(GameManager.SceneName.Exchange);
        ExChangePanel panel = s.AddComponent<ExChangePanel>();
        // Calls EditEnd whatever text ends the edit.
        panel.inputField = Field("inputField", s.transform, text => panel.EditEnd());
        Buttons(s.transform, s, "CloseScene");
    }

    static void Finish(Dictionary<string, GameObject> prefabs)
    {
        GameObject s = Screen(GameManager.SceneName.Finish);
        FinishCtrl finish = s.AddComponent<FinishCtrl>();
        finish.board = Obj("board", s.transform);
        finish.tm = Label("tm", s.transform);
        finish.cover = Obj("cover", s.transform);
        finish.cover.AddComponent<SpriteRenderer>();

        GameObject shareGo = Obj("ShareTexture", s.transform);
        ShareCtrl share = shareGo.AddComponent<ShareCtrl>();
        // The share picture builds on the Map_share prefab, whose Num setter hides cells holding
        // 0.
        share.MapPrefab = prefabs["Map_share"].GetComponent<Map_share>();
        share.MapBoard = Obj("MapBoard", shareGo.transform).transform;
        share.QRcode = Obj("QRcode", shareGo.transform);
        share.Btn = Obj("Btn", shareGo.transform);
        // ReStart and Btn_Back go to the Finish screen, but Share goes to the ShareTexture object
        // itself, where ShareCtrl sits.
        Buttons(share.Btn.transform, s, "ReStart", "Btn_Back");
        Buttons(share.Btn.transform, shareGo, "Share");
        share.rateGo = Obj("rateGo", shareGo.transform);
        Label("t", share.rateGo.transform, "喜欢这个游戏吗？给个好评吧！");
        Buttons(share.rateGo.transform, s, "Btn_Rate", "Btn_Close");
        share.rateGo.SetActive(false);
        share.NewRecord = Label("NewRecord", shareGo.transform, "新纪录").gameObject;
        share.Reward = Obj("Reward", shareGo.transform);
        share.ShareGold = Obj("ShareGold", share.Reward.transform).AddComponent<Text>();
        // A separate camera at y = 21.5 and z -10 under the share object, inactive until used.
        share.c = Obj("ShareCamera", shareGo.transform, 0, 21.5f, -10).AddComponent<Camera>();
        share.c.gameObject.SetActive(false);
        finish.ShareTexture = share;
        // The share object and the battle board both start hidden, while the Finish screen's
        // board, text and cover stay active.
        shareGo.SetActive(false);

        finish.BattleBoard = Obj("BattleBoard", s.transform);
        BattleBoard bb = finish.BattleBoard.AddComponent<BattleBoard>();
        bb.Success = Label("Success", finish.BattleBoard.transform, "胜 利").gameObject;
        bb.Fail = Label("Fail", finish.BattleBoard.transform, "失 败").gameObject;
        bb.Arrow = Sprite("Arrow", finish.BattleBoard.transform);
        bb.Trsocre = Label("Trsocre", finish.BattleBoard.transform);
        Data(finish.BattleBoard.transform, GameManager.DataID.PKScore);
        Data(finish.BattleBoard.transform, GameManager.DataID.PKWinCount);
        bb.Board1 = Obj("Board1", finish.BattleBoard.transform);
        Buttons(bb.Board1.transform, s, "Btn_Again", "Btn_Back");
        // As in the share panel, Share goes to the BattleBoard object and the other two buttons go
        // to the screen.
        Buttons(bb.Board1.transform, finish.BattleBoard, "Share");
        bb.Board2 = Obj("Board2", finish.BattleBoard.transform);
        bb.Btn_WatchAdv = Button("WatchAdv", finish.BattleBoard.transform, finish.BattleBoard, "WatchAdv").gameObject;
        bb.TWatchAdv = Label("TWatchAdv", bb.Btn_WatchAdv.transform);
        bb.EFSuccess = Obj("EFSuccess", finish.BattleBoard.transform).transform;
        bb.EFFail = Obj("EFFail", finish.BattleBoard.transform).transform;
        bb.Tips = Label("Tips", finish.BattleBoard.transform);
        bb.Reward = Obj("Reward", finish.BattleBoard.transform);
        bb.ShareGold = Obj("ShareGold", bb.Reward.transform).AddComponent<Text>();
        finish.BattleBoard.SetActive(false);
    }

    static void GiftDetail()
    {
        GameObject s = Screen(GameManager.SceneName.GiftDetail);
        s.AddComponent<GiftDetailCtrl>();
        Transform tips = Obj("Tips", Obj("Canvas", s.transform).transform).transform;
        Label("num_t", Obj("coin", tips).transform);
        Label("tip_t", tips);
        // These buttons target the Title screen's gift-detail button object, so GiftDetail must be
        // built after Title has set TitleGift.
        Buttons(s.transform, TitleGift.gameObject, "GetGiftBtn", "Close");
    }

    static void VersionInfo()
    {
        GameObject s = Screen(GameManager.SceneName.VersionInfo);
        VersionCtrl version = s.AddComponent<VersionCtrl>();
        version.Board = Obj("Board", s.transform);
        version.T_Rank = Label("T_Rank", version.Board.transform);
        version.T_Glod = Label("T_Glod", version.Board.transform);
        // These buttons use Btn_Down as their down message, instead of the BtnDown default used
        // elsewhere.
        Button("Btn_GetReward", version.Board.transform, s, "Btn_GetReward", "Btn_Down");
        Button("Btn_Close", version.Board.transform, s, "Btn_Close", "Btn_Down");
    }

    static void Exit()
    {
        GameObject s = Screen(GameManager.SceneName.Exit);
        // Exit and ReLogin build the same dialog, differing only in text and controller. Each
        // sends Exit and Cancel to its own screen.
        s.AddComponent<ExitCtrl>().tipboard = Dialog(s, "确定要退出游戏吗？");
    }

    static void ReLogin()
    {
        GameObject s = Screen(GameManager.SceneName.ReLogin);
        s.AddComponent<ReLoginCtrl>().tipboard = Dialog(s, "确定要重新登录吗？");
    }

    /// <summary>
    /// The board of a yes/no dialog, at scale zero until the screen opens it.
    /// </summary>
    static GameObject Dialog(GameObject s, string text)
    {
        // The board stays active but at scale zero, so it is hidden without being deactivated.
        GameObject board = Obj("tipboard", s.transform);
        Label("t", board.transform, text);
        Buttons(board.transform, s, "Exit", "Cancel");
        board.transform.localScale = Vector3.zero;
        return board;
    }
    #endregion
}
