/*
 * Each test plays one job of the game end to end through its views. Every game body goes through
 * Fresh.Run, which gives it a fresh load of the game assemblies and its own data folder, and the
 * tests run one at a time. A body starts the game with Play.Start or Host.Start and drives it with
 * taps, key presses, typed text, board and piece setups and waits of game time. It then asserts
 * scenes, shown texts, static counters and analytics events. The bodies capture no locals, so
 * values reach them only through Fresh.Run's folder argument, environment variables or statics,
 * and most bodies end with Play.NoErrors.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;
using SN = GameManager.SceneName;

/// <summary>
/// One short test a job of shared/JOBS.md, played through the views as a player would.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Two loads share one folder: the first logs in as a guest and sets 250 coins, and the second,
    /// a new start on the same data, must show those 250 coins and a non-empty name after
    /// EnterGame.
    /// </summary>
    [Fact]
    public void StartAndLoginKeepTheFiguresToTheNextRun()
    {
        string dir = Fresh.NewDir();
        Fresh.Run(() =>
        {
            Host.Start();
            // With an empty data folder the start shows the Login scene alone, and CPList already
            // holds 500 entries.
            Assert.Equal(new[] { SN.Login }, GameManager.SceneList);
            Assert.Equal(500, DataManager.CPList.Count);
            GameManager.Instance.Tips.SetText(0);
            GameManager.Instance.Tips.SetText(5);
            // The tips set with SetText(0) and SetText(5) must be gone after 2.5 s of game time,
            // so the later check reads only the guest tip.
            Play.Wait(2.5f);
            Assert.Null(Play.Tip);
            Play.Tap("OpenGuestTip");
            Play.Wait(0.6f);
            Assert.Equal("游客登录的进度只保存在本机", Play.Text("tip"));
            Play.Tap("LocalEnterTipEnterMain");
            Assert.Equal(new[] { SN.Title }, GameManager.SceneList);
            Assert.Equal("点击经典模式开始游戏", Play.Text("hint"));
            // No wait comes before the next assert, so setting the static counter must update the
            // shown CoinNum text at once.
            GameManager.CoinNum = 250;
            Assert.Equal("250", Play.Text("CoinNum"));
            Play.NoErrors();
        }, dir);
        Fresh.Run(() =>
        {
            Host.Start();
            Play.Tap("EnterGame");
            Assert.Equal("250", Play.Text("CoinNum"));
            Assert.Equal(GameManager.MyName, Play.Text("MyName"));
            Assert.NotEmpty(GameManager.MyName);
        }, dir);
        // Fresh.Run deletes only folders it created itself, so a folder passed in is removed here
        // after both loads.
        Directory.Delete(dir, true);
    }

    [Fact]
    public void TitleMenuOpensEachScreenWithItsEvent()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            Play.Wait(0.3f);
            // After Play.Start the title holds the daily gift button and no hint text, unlike the
            // guest entry in the first test, which shows the hint.
            Assert.Contains(Host.InScreens<DailyGift>(), g => g.name == "GetDailyGift");
            Assert.DoesNotContain(Host.InScreens<TextMesh>(), t => t.name == "hint");
            // Each entry names the button to tap, the scene that tap must make current, and the
            // analytics event it must log, or null where no event is checked.
            var menu = new[] { ("OpenRank", SN.Rank, "Rank"), ("OpenData", SN.DataScene, "personal"), ("OpenShareUrl", SN.ShareUrl, null),
                ("OpenShop", SN.Shop, "Shop"), ("OpenExchange", SN.Exchange, null), ("OpenSkin", SN.Skin, "Skin"), ("ClassicClick", SN.Classic, "Normal") };
            foreach (var (button, screen, analytics) in menu)
            {
                // Returning to Title before every tap makes each button start from the same
                // screen.
                GameManager.Instance.ChangeTo(SN.Title);
                Play.Tap(button);
                Assert.Equal(screen, GameManager.CurrentScene);
                if (analytics != null) Assert.Contains(analytics, TJSDKBase.Instance.Events);
            }
            GameManager.Instance.ChangeTo(SN.Title);
            // The battle button first shows only the matching text; the Battle scene comes later,
            // after 2.1 s in the battle test.
            Play.Tap("BattleClick");
            Assert.Equal("正在匹配对手...", Play.Text("t"));
            Assert.Contains("PK", TJSDKBase.Instance.Events);
            Play.NoErrors();
        });
    }

    [Fact]
    public void ClassicPlaceMergeTurnAndEndTheRound()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            Play.Tap("ClassicClick");
            Play.Wait(0.5f);
            // Each board string gives a cell as the two numbers Play.Cell takes, then its value.
            Play.Board("3,3=1", "3,4=1");
            Play.Piece(0, 1);
            // A 1 dropped beside the two 1s merges all three into a 2 on the drop cell and empties
            // the other two cells, and the score becomes 2.
            Play.Drop(3, 2);
            Assert.Equal(new[] { 2, 0, 0 }, new[] { Play.Cell(3, 2).Num, Play.Cell(3, 3).Num, Play.Cell(3, 4).Num });
            Assert.Equal(2, GameManager.CurrentScore);
            Assert.Equal("2", Play.Text("CurrentScore"));

            RandomHex rh = Play.Piece(1, 4, 5);
            Play.Tap("Piece");
            Play.Wait(0.2f);
            // After one tap and 0.2 s the two-hex piece's z angle is 180, checked to one decimal
            // place.
            Assert.Equal(180, rh.transform.eulerAngles.z, 1);
            Play.Drop(0, 1);
            // Once turned, the piece puts its 4 on the drop cell (0,1) and its 5 on (0,0).
            Assert.Equal(new[] { 4, 5 }, new[] { Play.Cell(0, 1).Num, Play.Cell(0, 0).Num });

            // The S key ends the round: the TRB prompt shows at once, Finish is current within 5.2
            // s, and its back button leaves Title as the only scene.
            Host.Key(KeyCode.S);
            Assert.Equal("想要获得更高的分数吗？", Play.Text("TRB"));
            Play.Wait(5.2f);
            Assert.Equal(SN.Finish, GameManager.CurrentScene);
            Play.Wait(2f);
            Play.Tap("Btn_Back");
            Assert.Equal(new[] { SN.Title }, GameManager.SceneList);
            Play.NoErrors();
        });
    }

    [Fact]
    public void TutorialDealsItsPiecesToTheReward()
    {
        Fresh.Run(() =>
        {
            // Play.Start(true) begins in the tutorial: the pieces come in a fixed order, and cell
            // (0,0) keeps its collider off until the tutorial ends.
            Play.Start(true);
            Play.Tap("ClassicClick");
            Play.Wait(0.5f);
            RandomHex rh = UIEvents.UICtrl;
            // The piece text is style:first number, plus ",second" for a two-hex piece; for
            // example "2:2,1" is style 2 holding 2 and 1.
            Func<string> piece = () => rh.CurrentStyle + ":" + rh.mHex[0].Num + (rh.CurrentNum == 2 ? "," + rh.mHex[1].Num : "");
            Assert.Equal("0:1", piece());
            Assert.False(Play.Cell(0, 0).GetComponent<Collider>().enabled);
            // The first drop deals another single 1, the second a single 2, and the third a
            // two-hex 2,1 together with the rotate hint.
            Play.Drop(3, 3);
            Assert.Equal("0:1", piece());
            Play.Drop(3, 4);
            Assert.Equal("0:2", piece());
            Play.Drop(4, 3);
            Assert.Equal("2:2,1", piece());
            Assert.Equal("点击可旋转位置", Play.Text("t"));
            Play.Tap("Piece");
            // After the turn, the drop at (4,2) leaves a 3 on (3,2).
            Play.Drop(4, 2);
            Assert.Equal(3, Play.Cell(3, 2).Num);
            Assert.Equal("3:1,2", piece());
            Assert.Equal("点击使用垃圾桶", Play.Text("t"));
            // The bin swaps the 3:1,2 piece for a two-hex 3,3 and lights Hex_Light as the merge
            // point.
            Play.Tap("Btn_Rubbish");
            Assert.Equal("2:3,3", piece());
            Assert.True(rh.Hex_Light.activeSelf);
            Assert.Equal("发光的六边形为合成点", Play.Text("t"));
            Play.Drop(3, 1);
            Assert.Equal(4, Play.Cell(3, 1).Num);
            // Finishing the tutorial pays 100 coins, leaves 3 bins, clears isNew and turns the
            // board's colliders back on.
            Assert.Equal("恭喜你完成新手教程，获得100金币\n祝您游戏愉快！", Play.Tip);
            Assert.Equal(100, GameManager.CoinNum);
            Assert.Equal(3, GameManager.RubbishNum);
            Assert.False(GameManager.isNew);
            Assert.True(Play.Cell(0, 0).GetComponent<Collider>().enabled);
            Play.NoErrors();
        });
    }

    [Fact]
    public void FinishShowsTheShareBoardAndRestartsFresh()
    {
        // The folder is shared so that the second load can read what the first one saved.
        string dir = Fresh.NewDir();
        Fresh.Run(() =>
        {
            Play.Start();
            Play.Tap("ClassicClick");
            Play.Wait(0.5f);
            Play.Board("0,0=5");
            // A score of 30 against an empty record makes a new record; the 5 on (0,0) is set so
            // that its reset to 0 on restart can be checked.
            GameManager.CurrentScore = 30;
            Host.Key(KeyCode.S);
            Play.Wait(5.5f);
            // During the finish exactly one Screenshot*.png lands in the data folder, and ReStart
            // removes it again.
            Assert.Single(Directory.GetFiles(Application.persistentDataPath, "Screenshot*.png"));
            Play.Wait(2f);
            Assert.Equal(30, GameManager.ClassicRecord);
            Assert.Equal("新纪录", Play.Text("NewRecord"));
            Play.Tap("Btn_Rate");
            Assert.Equal(1, TJSDKBase.Instance.RateCount);
            Play.Tap("ReStart");
            Assert.Equal(new[] { SN.Classic }, GameManager.SceneList);
            Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "Screenshot*.png"));
            Assert.Equal(0, Play.Cell(0, 0).Num);
            Assert.Equal(0, GameManager.CurrentScore);
            Play.NoErrors();
        }, dir);
        Fresh.Run(() =>
        {
            Play.Start();
            // A fresh start has 0 coins (see the shop test), so these 1000 come from what the
            // first run saved in the shared folder.
            Assert.Equal(1000, GameManager.CoinNum);
        }, dir);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void BattleFromTheMatchScreenToTheFinishBoard()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            Play.Tap("BattleClick");
            // The match screen turns into the Battle scene within 2.1 s and logs the begin event.
            Play.Wait(2.1f);
            Assert.Equal(new[] { SN.Battle }, GameManager.SceneList);
            Assert.Contains("begin PK_mode", TJSDKBase.Instance.Events);
            Play.Wait(0.5f);
            Assert.Contains(Play.Tip, new[] { "己方先手", "对方先手" });
            // Polls in 0.5 s steps, at most 40 times (20 s in all), until rh.BtnCtrl is active in
            // the hierarchy.
            for (int i = 0; i < 40 && !BattleCtrl.Instance.rh.BtnCtrl.activeInHierarchy; i++) Play.Wait(0.5f);
            // Clearing every cell leaves only the cells set on the next line, whatever the match
            // has placed before.
            foreach (SixMap.Map[] row in GameManager.MapArray) foreach (SixMap.Map m in row) m.Clear();
            Play.Board("6,0=1", "6,1=1");
            Play.Piece(0, 1);
            int hp = BattleCtrl.Instance.P2Hp;
            // A 1 dropped beside the two 1s takes 2 from P2Hp, and T_P2hp shows the new value.
            Play.Drop(6, 2, 2f);
            Assert.Equal(hp - 2, BattleCtrl.Instance.P2Hp);
            Assert.Equal((hp - 2).ToString(), Play.Text("T_P2hp"));

            Host.Key(KeyCode.S);
            Play.Wait(3.5f);
            Assert.Equal("胜 利", Play.Text("Success"));
            // Trsocre shows the score change, and PKScore must equal 1000 plus that change, so a
            // fresh player's PK score is 1000.
            int change = int.Parse(Play.Text("Trsocre"));
            Assert.Equal(1000 + change, GameManager.PKScore);
            Assert.Equal(1, GameManager.PKWinCount);
            Assert.Contains("end PK_mode", TJSDKBase.Instance.Events);
            // Btn_Again returns to Title and then starts a new match, which reaches Battle after
            // 2.1 s.
            Play.Tap("Btn_Again");
            Assert.Equal(new[] { SN.Title }, GameManager.SceneList);
            Play.Wait(2.1f);
            Assert.Equal(new[] { SN.Battle }, GameManager.SceneList);
            Play.NoErrors();
        });
    }

    [Fact]
    public void RankShowsBothTabsAndTheServersWinRank()
    {
        // The body may not capture port, so the address reaches the game through GAME_SERVER, set
        // before Fresh.Run; the finally block clears it so later tests don't inherit it.
        int port = FreePort();
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
        GameServer.StandInServer server = GameServer.StandInServer.Start("http://127.0.0.1:" + port);
        try
        {
            Fresh.Run(() =>
            {
                Play.Start();
                Play.Tap("OpenRank");
                Play.Wait(1f);
                Assert.Equal(50, Host.InScreens<RankPlayer>().Count);
                // The first tab shows 50 rows, and with a score of 0 it shows rank "500+" and
                // score "0".
                Assert.Equal("500+", Play.Text("MyRank"));
                Assert.Equal("0", Play.Text("MyScore"));
                Play.Tap("ShowBattleRank");
                Play.Wait(1f);
                Assert.Equal(50, Host.InScreens<RankPlayer>().Count);
                Assert.Equal(GameManager.PKRank.ToString(), Play.Text("MyRank"));
                Play.Tap("ShowBattleRank2");
                Play.Wait(2f);
                Assert.Equal("51", Play.Text("MyRank"));
                Assert.Equal(GameServer.StandInServer.Rivals[0].Nickname, Host.InScreens<RankPlayer>()[0].name.text);
                Play.Tap("Close");
                Assert.Equal(new[] { SN.Title }, GameManager.SceneList);
                Play.NoErrors();
            });
        }
        finally
        {
            server.Stop();
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
        }
    }

    static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    [Fact]
    public void SkinsShowBuySelectOrSendToShop()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            Play.Tap("OpenSkin");
            // Skin 0 is selected at start and skin 1 costs 600: with too few coins Btn_Skin opens
            // the Shop, and with 700 coins it leaves 100 and selects skin 1.
            Assert.Equal("已选择", Play.Text("Btn_title"));
            Play.Tap("1");
            Assert.Equal("购买", Play.Text("Btn_title"));
            Assert.Equal("600", Play.Text("NeedGold"));
            Play.Tap("Btn_Skin");
            Assert.Equal(SN.Shop, GameManager.CurrentScene);
            Play.Tap("Close");
            GameManager.CoinNum = 700;
            Play.Tap("Btn_Skin");
            Assert.Equal(100, GameManager.CoinNum);
            Assert.Equal(1, GameManager.SkinID);
            Assert.Equal("已选择", Play.Text("Btn_title"));
            Assert.Equal(24, GameManager.Instance.transform.Find("Skin/1/SkinSign").GetComponent<tk2dSprite>().spriteId);
            // Skin 0, now not the current skin, shows a different button title from the selected
            // skin 1.
            Play.Tap("0");
            Assert.Equal("选择", Play.Text("Btn_title"));
            Play.Tap("1");
            Play.Tap("Close");
            Play.Tap("ClassicClick");
            Play.Wait(0.5f);
            // The chosen skin carries into play: the hand's hex uses Skins[1]'s sprite collection,
            // and a BG1 clone is in the scene.
            Assert.Same(GameManager.Instance.Skins[1], UIEvents.UICtrl.mHex[0].tk2dsp.Collection);
            Assert.Contains(EngineHost.SceneObjects, o => o.name == "BG1(Clone)");
            Play.NoErrors();
        });
    }

    [Fact]
    public void ShopPaymentIsUnpaidUnlessATestPays()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            Play.Tap("OpenShop");
            // Payment fails until SetPaidForTest(true); then the first paid tap on item 6 gives
            // 1200 coins, and the second adds only 600 more (1800).
            Play.Tap("6");
            Assert.Equal("支付失败！", Play.Tip);
            Assert.Equal(0, GameManager.CoinNum);
            TJSDKBase.Instance.SetPaidForTest(true);
            Play.Tap("6");
            Assert.Equal(1200, GameManager.CoinNum);
            Play.Tap("6");
            Assert.Equal(1800, GameManager.CoinNum);
            Play.Tap("Close");
            Assert.False(Play.IsOpen(SN.Shop));
            Play.NoErrors();
        });
    }

    [Fact]
    public void DailyGiftCountsDownAndGrantsCoins()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            // The first free gift gives 10 coins; a second claim during the countdown gives
            // nothing.
            Assert.Equal("免费金币", Play.Text("GiftTime"));
            Play.Tap("GiftDetail");
            Assert.Equal("X 10", Play.Text("num_t"));
            Assert.Equal("点击领取免费金币", Play.Text("tip_t"));
            Play.Tap("GetGiftBtn");
            Assert.False(Play.IsOpen(SN.GiftDetail));
            Assert.Equal(10, GameManager.CoinNum);
            Assert.Equal("恭喜您获得了10金币！", Play.Tip);
            Play.Wait(2.1f);
            // 2.1 s after the claim the countdown reads 04:57, and 300 s later the gift is free
            // again.
            Assert.Equal("04:57", Play.Text("GiftTime"));
            Play.Tap("GiftDetail");
            Assert.Equal("04:57分钟之后可领取15金币", Play.Text("tip_t"));
            Play.Tap("GetGiftBtn");
            Assert.Equal("正在为您准备金币，请稍后查收！", Play.Tip);
            Assert.Equal(10, GameManager.CoinNum);
            Play.Wait(300f);
            Assert.Equal("免费金币", Play.Text("GiftTime"));

            // Five daily-gift taps add 250 coins (10 to 260), and a sixth tap is refused for the
            // day.
            for (int i = 0; i < 5; i++) Play.Tap("GetDailyGift");
            Assert.Equal(260, GameManager.CoinNum);
            Play.Tap("GetDailyGift");
            Assert.Equal("明天继续领取金币！不见不散哦！", Play.Tip);
            Assert.Equal(260, GameManager.CoinNum);
            Play.NoErrors();
        });
    }

    [Fact]
    public void ProfileEditsNameAgeAndGender()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            Play.Tap("OpenData");
            // Host.Type gives false until EditorClick opens the name field for editing.
            Assert.False(Host.Type("EditorName", "小明"));
            Play.Tap("EditorClick");
            Assert.True(Host.Type("EditorName", "小明"));
            Assert.True(Host.Type("EditorAge", "20"));
            Play.Tap("ChangeGender");
            Play.Tap("CheckClick");
            // CheckClick stores name, age and gender together; one ChangeGender tap from the start
            // value gives gender 1.
            Assert.Equal(("小明", 20, 1), (GameManager.MyName, GameManager.MyAge, GameManager.MyGender));
            Assert.Equal("小明", Play.Text("MyName"));
            Play.Tap("Close");
            Assert.False(Play.IsOpen(SN.DataScene));
            Play.NoErrors();
        });
    }

    [Fact]
    public void ShareLinkShowsTheUrlAndCopiesIt()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            Play.Tap("OpenShareUrl");
            // The page shows only the first 37 characters of the link, while Copy puts the whole
            // URL on the clipboard; the part after "?x=" is Base64 of UTF-8 text ending in the
            // account id.
            string url = DataManager.GetShareUrl();
            Assert.Equal(GameManager.LocalAccountID, Play.Text("MyID"));
            Assert.Equal(url.Substring(0, 37), Play.Text("Turl"));
            string query = Encoding.UTF8.GetString(Convert.FromBase64String(url.Split("?x=")[1]));
            Assert.EndsWith("&accountid=" + GameManager.LocalAccountID, query);
            Play.Tap("Copy");
            Assert.Equal(url, GUIUtility.systemCopyBuffer);
            Assert.Equal("已复制", Play.Tip);
            Play.Tap("ShowPage2");
            Assert.True(GameManager.Instance.transform.Find("ShareUrl/board/Page2").gameObject.activeSelf);
            Play.Tap("Close");
            Assert.False(Play.IsOpen(SN.ShareUrl));
            Play.NoErrors();
        });
    }

    [Fact]
    public void ExchangeCodesGrantTheirRewardOnce()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            Play.Tap("OpenExchange");
            // A code takes effect as soon as it is typed: this one adds 500 coins and 8 bins (3 to
            // 11), the next adds 666 coins (500 to 1166), and an unknown code changes nothing.
            Assert.True(Host.Type("inputField", "liubian0042"));
            Assert.Equal((500, 11), (GameManager.CoinNum, GameManager.RubbishNum));
            Assert.Equal("恭喜您获得了500金币,8垃圾桶！", Play.Tip);
            Host.Type("inputField", "Hexagon0007");
            Assert.Equal(1166, GameManager.CoinNum);
            Host.Type("inputField", "liubian0043");
            Assert.Equal("兑换码错误！", Play.Tip);
            Assert.Equal(1166, GameManager.CoinNum);
            Play.Tap("CloseScene");
            Assert.False(Play.IsOpen(SN.Exchange));
            Play.NoErrors();
        });
    }

    [Fact]
    public void VersionInfoShowsTheRankReward()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            // A battle rank of 120 shows a reward of +600 in the version panel.
            GameManager.BattleRank = 120;
            Play.Tap("VersionInfo");
            Assert.Equal("您的限时对战排名：120", Play.Text("T_Rank"));
            Assert.Equal("+600", Play.Text("T_Glod"));
            Play.Tap("Btn_Close");
            Assert.False(Play.IsOpen(SN.VersionInfo));
            Play.NoErrors();
        });
    }

    [Fact]
    public void BackKeyOpensExitWhichCancelsOrQuits()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            Host.Key(KeyCode.Escape);
            Assert.Equal(SN.Exit, GameManager.CurrentScene);
            // An Exit tap 0.05 s after the panel opens does not quit, while the same tap after 0.6
            // s does; Cancel closes the panel.
            Play.Wait(0.05f);
            Play.Tap("Exit");
            Assert.False(EngineHost.QuitRequested);
            Play.Wait(0.5f);
            Play.Tap("Cancel");
            Play.Wait(0.6f);
            Assert.False(Play.IsOpen(SN.Exit));
            Host.Key(KeyCode.Escape);
            Play.Wait(0.6f);
            Play.Tap("Exit");
            Assert.True(EngineHost.QuitRequested);
            Play.NoErrors();
        });
    }

    [Fact]
    public void ReLoginOpensFromItsButtonAndCancels()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            // ReLogin opens its own scene, and Cancel after 0.6 s leaves Title as the only scene.
            Play.Tap("ReLogin");
            Assert.Equal(SN.ReLogin, GameManager.CurrentScene);
            Play.Wait(0.6f);
            Play.Tap("Cancel");
            Play.Wait(0.6f);
            Assert.Equal(new[] { SN.Title }, GameManager.SceneList);
            Play.NoErrors();
        });
    }

    [Fact]
    public void SoundButtonMutesAndKeepsIt()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            tk2dSprite icon = GameManager.Instance.transform.Find("Title/Btn_Sounds").GetComponent<tk2dSprite>();
            // A tap must set MusicCtrl.vol and the saved volume pref to 0 and change the icon's
            // sprite; after a classic round and back, every playing source on GameManager must
            // still be at volume 0.
            Assert.Equal(8, icon.spriteId);
            Play.Tap("Btn_Sounds");
            Assert.Equal((0f, 0f, 7), (MusicCtrl.vol, PlayerPrefs.GetFloat("volume"), icon.spriteId));
            Play.Tap("ClassicClick");
            Play.Wait(1.1f);
            Play.Tap("Btn_Back");
            Assert.All(GameManager.Instance.GetComponents<AudioSource>().Where(a => a.isPlaying), a => Assert.Equal(0f, a.volume));
            Play.NoErrors();
        });
    }

    [Fact]
    public void SkinEggsReactToTheirDeeds()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            Play.Tap("ClassicClick");
            Play.Wait(0.5f);
            Transform classic = GameManager.Instance.transform.Find("Classic");
            Func<int, bool> particles = id => classic.Find("Egg" + id).GetComponent<ParticleSystem>().isPlaying;

            // Each block selects a skin value and checks its egg: five turns of a piece move Egg0,
            // the fifth bin tap with RubbishNum 0 starts Egg3's particles, the tenth 7 on the
            // board starts Egg2's, and a 6 dropped beside four 6s starts Egg1's.
            GameManager.MySelectSkin = 2;
            Play.Piece(1, 1, 2);
            for (int i = 0; i < 5; i++)
            {
                Play.Tap("Piece");
                Play.Wait(0.1f);
            }
            Assert.False(UIEvents.bo_Set);
            Assert.Equal(1, iTween.Count(classic.Find("Egg0").gameObject));

            GameManager.MySelectSkin = 4;
            GameManager.BuyRubbishNum = 2;
            GameManager.RubbishNum = 0;
            for (int i = 0; i < 4; i++) Play.Tap("Btn_Rubbish");
            Assert.False(particles(3));
            Play.Tap("Btn_Rubbish");
            Assert.True(particles(3));

            GameManager.MySelectSkin = 8;
            Play.Board("0,0=7", "0,2=7", "1,0=7", "1,2=7", "1,4=7", "2,1=7", "2,3=7", "2,5=7", "4,0=7");
            Assert.False(particles(2));
            Play.Board("4,2=7");
            Assert.True(particles(2));

            GameManager.MySelectSkin = 16;
            Play.Wait(2.5f);
            Play.Board("6,0=6", "6,1=6", "6,2=6", "5,0=6");
            Play.Piece(0, 6);
            Play.Drop(5, 1);
            Assert.True(particles(1));
            Play.NoErrors();
        });
    }

    [Fact]
    public void MergeEffectsPlayAndClearAway()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            Play.Tap("ClassicClick");
            Play.Wait(0.5f);
            Play.Board("3,3=2", "3,4=2");
            Play.Piece(0, 2);
            // 0.3 s after the merge its effect clones and a "+2" text exist; 2 s later every clone
            // is gone except map cells and BG clones.
            Play.Drop(3, 2, 0.3f);
            string[] names = EngineHost.SceneObjects.Select(o => o.name).ToArray();
            Assert.Contains("Compose(Clone)", names);
            Assert.Contains("AddScore(Clone)", names);
            Assert.Contains("Ex0(Clone)", names);
            Assert.Contains("+2", Host.InScreens<TextMesh>().Select(t => t.text).Concat(EngineHost.SceneObjects.Where(o => o.GetComponent<AddScore>() != null).Select(o => o.GetComponent<AddScore>().gt.text)));
            Play.Wait(2f);
            Assert.DoesNotContain(EngineHost.SceneObjects, o => o.name.EndsWith("(Clone)") && o.GetComponent<SixMap.Map>() == null && !o.name.StartsWith("BG"));
            Play.NoErrors();
        });
    }

    [Fact]
    public void HelperAnglesFollowTheXAxis()
    {
        // Angles and distance use x and y only: the z of 5 doesn't change the 270, and (0,0,1) to
        // (3,4,9) gives 5 rather than about 9.43 as in 3D.
        Assert.Equal(270, MyFunction.Angle360(new Vector3(0, -1, 5)), 3);
        Assert.Equal(-90, MyFunction.Angle180(new Vector3(0, -1, 0)), 3);
        Assert.Equal(180, MyFunction.Angle360(new Vector3(-1, 0, 0)), 3);
        Assert.Equal(5, MyFunction.Distance(new Vector3(0, 0, 1), new Vector3(3, 4, 9)), 3);
        // Hue 150 lies between green (120) and cyan (180), so red is 0, green 1 and blue (150 −
        // 120) / 60 = 0.5.
        Assert.Equal(new Color(0, 1, 0.5f, 1), MyFunction.HSVtoRGB(150, 1, 1));
    }
}
