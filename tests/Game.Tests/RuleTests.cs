/*
 * Checks the game's rules end to end by driving the running game through Play and the host. Each
 * test starts a fresh run with Fresh.Run, opens a mode, sets the board or static state directly,
 * taps, drops or presses keys, lets simulated seconds pass, then asserts on GameManager and
 * BattleCtrl statics and on-screen text. Tests that need saved progress across runs pass one
 * directory from Fresh.NewDir to several Fresh.Run calls and delete it at the end. Most tests
 * finish with Play.NoErrors, so any exception the engine host recorded during the run fails the
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SixMap;
using Xunit;
using SN = GameManager.SceneName;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Opens classic mode as a returning player and lets half a second of engine time run before
    /// the caller touches the board.
    /// </summary>
    static void StartClassic()
    {
        Play.Start();
        Play.Tap("ClassicClick");
        Play.Wait(0.5f);
    }

    /// <summary>
    /// The 2.7 s wait must be long enough for the battle to begin, because bo_Start is asserted
    /// right away and every battle test stops here if it is not.
    /// </summary>
    static void StartBattle()
    {
        Play.Start();
        Play.Tap("BattleClick");
        Play.Wait(2.7f);
        Assert.True(BattleCtrl.bo_Start);
    }

    /// <summary>
    /// Sets every cell of the jagged MapArray to num, skipping cells listed in except as "row,col".
    /// The key is built as j + "," + i, so j is the row. For example, Fill(6, "0,0", "0,1") leaves
    /// those two cells unchanged.
    /// </summary>
    static void Fill(int num, params string[] except)
    {
        for (int j = 0; j < GameManager.MapArray.Length; j++)
            for (int i = 0; i < GameManager.MapArray[j].Length; i++)
                if (!except.Contains(j + "," + i)) Play.Cell(j, i).Num = num;
    }

    /// <summary>
    /// Flattens the jagged rows and counts the cells that match the predicate, so a count of 0 for
    /// non-empty cells means the board is clear.
    /// </summary>
    static int Count(Func<Map, bool> which)
    {
        return GameManager.MapArray.SelectMany(row => row).Count(which);
    }

    [Fact]
    public void ChainMergesAtThePlacedCellWithARisingCombo()
    {
        Fresh.Run(() =>
        {
            StartClassic();
            // The two 1s and the two 2s both touch (3,2). A 1 placed there merges into a 2 in
            // place, and that 2 then merges with the 2s into a 3, leaving that cell as the only
            // occupied one.
            Play.Board("3,3=1", "3,4=1", "4,2=2", "4,3=2");
            Play.Piece(0, 1);
            // Piece sets MaxNum to 8, so it is lowered to 3 only after the deal; reaching 3 by
            // merging must then raise it to 4.
            GameManager.MaxNum = 3;
            Play.Drop(3, 2);
            Assert.Equal(3, Play.Cell(3, 2).Num);
            Assert.Equal(1, Count(m => m.Num != 0));
            // The expected score is written as one term per merge step: 2*1*1 for the first and
            // 2*2*2 for the second, 10 in all.
            Assert.Equal(2 * 1 * 1 + 2 * 2 * 2, GameManager.CurrentScore);
            Assert.Equal(4, GameManager.MaxNum);
            // Single throws unless exactly one AddScore in the scene shows its combo sprite, and
            // that one must be the second-level badge.
            AddScore badge = EngineHost.SceneObjects.Select(o => o.GetComponent<AddScore>()).Single(a => a != null && a.ComboSp.enabled);
            Assert.Equal("combo2", badge.ComboSp.sprite.name);
            Play.NoErrors();
        });
    }

    [Fact]
    public void SevensMakeAStarAndNoEight()
    {
        Fresh.Run(() =>
        {
            StartClassic();
            Play.Board("3,3=7", "3,4=7");
            Play.Piece(0, 7);
            // Three 7s merge into a star rather than an 8, emptying the board. The shorter settle
            // time still lets the star count, its label and the Star clone appear.
            Play.Drop(3, 2, 0.5f);
            Assert.Equal(0, Count(m => m.Num != 0));
            Assert.Equal(1, GameManager.CurrentStarNum);
            Assert.Equal("1", Play.Text("CurrentStarNum"));
            Assert.Equal(14, GameManager.CurrentScore);
            Assert.Contains(EngineHost.SceneObjects, o => o.name == "Star(Clone)");
            Play.NoErrors();
        });
    }

    [Fact]
    public void FitStyleLooksInTheStylesDirection()
    {
        Fresh.Run(() =>
        {
            StartClassic();
            Map right = Play.Cell(3, 6), corner = Play.Cell(0, 0);
            // Edge cell (3,6) and corner (0,0): style 1 at the edge and style 3 at the corner do
            // not fit with direction 1 but fit with -1 or with no direction.
            Assert.Equal(new[] { false, true, true }, new[] { right.FitStyle(1, 1), right.FitStyle(1, -1), right.FitStyle(1) });
            Assert.Equal(new[] { false, true, true }, new[] { corner.FitStyle(3, 1), corner.FitStyle(3, -1), corner.FitStyle(3) });
            // Style 2 at the corner behaves the other way round: it fits with direction 1 but not
            // with -1.
            Assert.Equal(new[] { true, false }, new[] { corner.FitStyle(2, 1), corner.FitStyle(2, -1) });
            // Once (1,1) holds a number, the corner stops fitting style 2 with direction 1, and
            // the occupied cell itself does not fit style 0.
            Play.Board("1,1=5");
            Assert.False(corner.FitStyle(2, 1));
            Assert.False(Play.Cell(1, 1).FitStyle(0));
            // A cell whose collider is disabled does not fit, and the corner's style 1 with
            // direction 1 is also refused after that.
            Play.Cell(0, 1).GetComponent<Collider>().enabled = false;
            Assert.False(Play.Cell(0, 1).FitStyle(0));
            Assert.False(corner.FitStyle(1, 1));

            RandomHex rh = UIEvents.UICtrl;
            // AllowStyle is cleared and CheckEmpty is called twice on the same cell. Comparing
            // with exactly 0, 1, 2, 3 means the second call must add no duplicates.
            rh.AllowStyle.Clear();
            right.CheckEmpty(rh);
            right.CheckEmpty(rh);
            Assert.Equal(new[] { 0, 1, 2, 3 }, rh.AllowStyle.OrderBy(s => s));
        });
    }

    [Fact]
    public void CheckFitNumSortsTargetsFromBadCells()
    {
        Fresh.Run(() =>
        {
            StartClassic();
            // Two 2s in a row and a 4 in the corner are set up so the four checks below land in
            // different lists.
            Play.Board("3,3=2", "3,4=2", "0,0=4");
            List<Map> target = new List<Map>(), bad = new List<Map>();
            // Only (3,5) with 2, next to the two 2s, becomes a target, with FitLevel0 3. Occupied
            // (3,3) and (3,2) with an unmatched 5 go into neither list, while (0,1) with 4 next to
            // the corner's 4 goes into bad.
            Play.Cell(3, 5).CheckFitNum(2, 0, 0, target, bad);
            Play.Cell(3, 3).CheckFitNum(2, 0, 0, target, bad);
            Play.Cell(3, 2).CheckFitNum(5, 0, 0, target, bad);
            Play.Cell(0, 1).CheckFitNum(4, 0, 0, target, bad);
            Assert.Equal(new[] { Play.Cell(3, 5) }, target);
            Assert.Equal(3, Play.Cell(3, 5).FitLevel0);
            Assert.Equal(new[] { Play.Cell(0, 1) }, bad);
            // The same cell checked with 1, 1 and the extra argument 1 is added to target, and its
            // level is recorded in FitLevel1 rather than FitLevel0.
            Play.Cell(0, 1).CheckFitNum(4, 1, 1, target, bad, 1);
            Assert.Contains(Play.Cell(0, 1), target);
            Assert.Equal(3, Play.Cell(0, 1).FitLevel1);
        });
    }

    [Fact]
    public void RankRowsPlaceThePlayerAtTheTopInTheMiddleOrNotAtAll()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            GameManager.MyName = "测试玩家";
            // Maps each visible rank label to its name label. ToDictionary also throws if two rows
            // show the same rank.
            Func<Dictionary<string, string>> rows = () => Host.InScreens<RankPlayer>().ToDictionary(r => r.rank.text, r => r.name.text);
            // A record one below CPList[19]'s score gives rank 21. The player's row sits between
            // CPList[19] at 20 and CPList[20], which is shifted down to 22.
            GameManager.ClassicRecord = DataManager.CPList[19].score - 1;
            Assert.Equal(21, GameManager.ClassicRank);
            Play.Tap("OpenRank");
            Play.Wait(1f);
            Assert.Equal(GameManager.MyName, rows()["21"]);
            Assert.Equal(DataManager.CPList[19].nickname, rows()["20"]);
            Assert.Equal(DataManager.CPList[20].nickname, rows()["22"]);

            // Beating BPList[0] by one puts the player first in the battle list, pushes that entry
            // to 2 and sets MyRank to "1".
            GameManager.PKScore = DataManager.BPList[0].PKscore + 1;
            Play.Tap("ShowBattleRank");
            Play.Wait(1f);
            Assert.Equal(GameManager.MyName, rows()["1"]);
            Assert.Equal(DataManager.BPList[0].nickname, rows()["2"]);
            Assert.Equal("1", Play.Text("MyRank"));

            // With a record of 100 the player gets no row. Row 50 still shows CPList[49], and
            // MyRank shows the "500+" label.
            GameManager.ClassicRecord = 100;
            Play.Tap("ShowClassicRank");
            Play.Wait(1f);
            Assert.DoesNotContain(GameManager.MyName, rows().Values);
            Assert.Equal(DataManager.CPList[49].nickname, rows()["50"]);
            Assert.Equal("500+", Play.Text("MyRank"));
            Play.NoErrors();
        });
    }

    [Fact]
    public void ReviveClearsNineteenCellsOnlyOnce()
    {
        Fresh.Run(() =>
        {
            StartClassic();
            // A board full of 5s; the S key and a 3 s wait lead to the revive offer.
            Fill(5);
            Host.Key(KeyCode.S);
            Play.Wait(3f);
            // With the ad marked as skipped, the tap keeps Finish closed and sets TRt to "3". The
            // board is not asserted to change here.
            TJSDKBase.Instance.SetIncentSkippedForTest(true);
            Play.Tap("Btn_Resurrection");
            Play.Wait(2.5f);
            Assert.False(Play.IsOpen(SN.Finish));
            Assert.Equal("3", Play.Text("TRt"));
            // A watched ad empties 19 cells, keeps Finish closed and clears the Resurrection pref
            // to 0. The next S therefore goes straight to Finish, so revive is offered only once.
            TJSDKBase.Instance.SetIncentSkippedForTest(false);
            Play.Tap("Btn_Resurrection");
            Assert.Equal(19, Count(m => m.Num == 0));
            Assert.False(Play.IsOpen(SN.Finish));
            Assert.Equal(0, PlayerPrefs.GetInt("Resurrection"));
            Play.Wait(0.3f);
            Host.Key(KeyCode.S);
            Assert.Equal(SN.Finish, GameManager.CurrentScene);
            Play.NoErrors();
        });
    }

    [Fact]
    public void RubbishUsesTheFreeCountThenAnAdThenPayment()
    {
        Fresh.Run(() =>
        {
            StartClassic();
            Transform bin = GameManager.Instance.transform.Find("Classic/Btn_Rubbish");
            // One free use: the tap spends it to 0 and shows RB2. The next tap at 0 refills to 5,
            // counts one buy and shows RB0.
            GameManager.RubbishNum = 1;
            Play.Tap("Btn_Rubbish");
            Assert.Equal(0, GameManager.RubbishNum);
            Assert.True(bin.Find("RB2").gameObject.activeSelf);
            Play.Tap("Btn_Rubbish");
            Assert.Equal((5, 1), (GameManager.RubbishNum, GameManager.BuyRubbishNum));
            Assert.True(bin.Find("RB0").gameObject.activeSelf);
            // With payment not yet allowed, a third tap only shows a tip and leaves both counts as
            // they were.
            GameManager.RubbishNum = 0;
            Play.Tap("Btn_Rubbish");
            Assert.Equal("支付失败！", Play.Tip);
            Assert.Equal((0, 1), (GameManager.RubbishNum, GameManager.BuyRubbishNum));
            // With payment allowed, the tap refills to 5 and the buy count reaches 2. After that,
            // a tap at 0 shows the all-used tip instead of another refill.
            TJSDKBase.Instance.SetPaidForTest(true);
            Play.Tap("Btn_Rubbish");
            Assert.Equal((5, 2), (GameManager.RubbishNum, GameManager.BuyRubbishNum));
            Assert.Equal("恭喜您获得了垃圾桶", Play.Tip);
            GameManager.RubbishNum = 0;
            Play.Tap("Btn_Rubbish");
            Assert.Equal("本次游戏已全部使用完", Play.Tip);
            Play.NoErrors();
        });
    }

    [Fact]
    public void NothingToMergeHintsTheBinAndAFullBoardEndsTheRound()
    {
        Fresh.Run(() =>
        {
            StartClassic();
            // Only (0,0) and (0,1) stay empty among 6s, so a dealt 1 has nothing to merge with and
            // the bin hint animation loops.
            Fill(6, "0,0", "0,1");
            Animation hint = GameManager.Instance.transform.Find("Classic/Btn_Rubbish/RubbishAnim").GetComponent<Animation>();
            Play.Piece(0, 1);
            Assert.Equal(WrapMode.Loop, hint.wrapMode);
            // Filling the last two cells with a 1 and a 2 merges nothing, and the revive board
            // appears.
            Play.Drop(0, 0);
            Play.Piece(0, 2);
            Play.Drop(0, 1);
            Assert.True(GameManager.Instance.transform.Find("Classic/ResurrectionBoard").gameObject.activeSelf);
            Play.NoErrors();
        });
    }

    [Fact]
    public void TheRoundComesBackAfterLeavingAndAfterARestartUntilItEnds()
    {
        string dir = Fresh.NewDir();
        Fresh.Run(() =>
        {
            StartClassic();
            // The 6s and 7s chain from the dropped 6 into a star, giving score 40 and one star.
            // (0,0) and (6,3) are untouched markers used to check what is restored.
            Play.Board("0,0=3", "6,3=5", "3,3=6", "3,4=6", "4,2=7", "4,3=7");
            Play.Piece(0, 6);
            Play.Drop(3, 2);
            // Deals a fixed piece, style 1 with 2 and 5, which the second run expects to be
            // restored.
            UIEvents.UICtrl.Appear(1, 2, 5);
            Play.Tap("Btn_Back");
            Play.Tap("ClassicClick");
            Play.Wait(0.5f);
            Assert.Equal(new[] { 3, 5 }, new[] { Play.Cell(0, 0).Num, Play.Cell(6, 3).Num });
            Assert.Equal((40, 1), (GameManager.CurrentScore, GameManager.CurrentStarNum));
        }, dir);
        // A second run on the same directory restores board, score, stars and the dealt piece from
        // saved data. Ending the round moves 40 and 1 into the record and classic star count, and
        // the next entry starts empty.
        Fresh.Run(() =>
        {
            StartClassic();
            Assert.Equal(new[] { 3, 5 }, new[] { Play.Cell(0, 0).Num, Play.Cell(6, 3).Num });
            Assert.Equal((40, 1), (GameManager.CurrentScore, GameManager.CurrentStarNum));
            RandomHex rh = UIEvents.UICtrl;
            Assert.Equal((1, 2, 5), (rh.CurrentStyle, rh.mHex[0].Num, rh.mHex[1].Num));
            Host.Key(KeyCode.S);
            Play.Wait(7.5f);
            Assert.Equal((40, 1), (GameManager.ClassicRecord, GameManager.ClassisStarNum));
            Play.Tap("Btn_Back");
            Play.Tap("ClassicClick");
            Play.Wait(0.5f);
            Assert.Equal(0, Count(m => m.Num != 0));
            Assert.Equal((0, 0), (GameManager.CurrentScore, GameManager.CurrentStarNum));
            Play.NoErrors();
        }, dir);
        System.IO.Directory.Delete(dir, true);
    }

    [Fact]
    public void BattleTimeoutCostsTwentyHpAndPassesTheTurn()
    {
        Fresh.Run(() =>
        {
            StartBattle();
            BattleCtrl battle = BattleCtrl.Instance;
            // Polls in 0.1 s steps, up to 30 s, until the control button shows, so the 16.1 s wait
            // below starts at the player's turn.
            for (int i = 0; i < 300 && !battle.rh.BtnCtrl.activeInHierarchy; i++) Play.Wait(0.1f);
            int hp = battle.P1Hp;
            Play.Wait(16.1f);
            Assert.Equal(hp - 20, battle.P1Hp);
            Assert.Equal("本回合超时，扣除20血量", Play.Tip);
            Assert.False(battle.bo_MyTurn);
            Play.NoErrors();
        });
    }

    [Fact]
    public void ComputerPlaysItsTurnOnTheSharedBoard()
    {
        Fresh.Run(() =>
        {
            StartBattle();
            BattleCtrl battle = BattleCtrl.Instance;
            // Waits up to 30 s for the player's turn to end, then up to 10 s for the computer's.
            // Its move must bump TurnNum by one, leave P2Hp at InitHP and put numbers on the
            // board.
            for (int i = 0; i < 300 && battle.bo_MyTurn; i++) Play.Wait(0.1f);
            int turn = BattleCtrl.TurnNum;
            for (int i = 0; i < 100 && !battle.bo_MyTurn; i++) Play.Wait(0.1f);
            Assert.True(battle.bo_MyTurn);
            Assert.Equal(turn + 1, BattleCtrl.TurnNum);
            Assert.Equal(BattleCtrl.InitHP, battle.P2Hp);
            Assert.NotEqual(0, Count(m => m.Num != 0));
            Play.NoErrors();
        });
    }

    [Fact]
    public void HpAtZeroEndsTheBattleEitherWay()
    {
        Fresh.Run(() =>
        {
            StartBattle();
            // Adding InitHP to the opponent's score ends the battle as a loss within 3 s, with
            // PKScore under 1000 and no win counted. The same raise on CurrentScore in a second
            // battle is a win.
            GameManager.OpponentScore += BattleCtrl.InitHP;
            Play.Wait(3f);
            Assert.Equal("失 败", Play.Text("Fail"));
            Assert.True(GameManager.PKScore < 1000);
            Assert.Equal(0, GameManager.PKWinCount);
            Play.Tap("Btn_Back");
            Play.Tap("BattleClick");
            Play.Wait(2.7f);
            GameManager.CurrentScore += BattleCtrl.InitHP;
            Play.Wait(3f);
            Assert.Equal("胜 利", Play.Text("Success"));
            Assert.Equal(1, GameManager.PKWinCount);
            Play.NoErrors();
        });
    }

    [Fact]
    public void TwentySecondsWithoutATurnChangeIsAWin()
    {
        Fresh.Run(() =>
        {
            StartBattle();
            BattleCtrl battle = BattleCtrl.Instance;
            for (int i = 0; i < 300 && !battle.rh.BtnCtrl.activeInHierarchy; i++) Play.Wait(0.1f);
            // Stopping the read timer prevents a timeout. Nothing ends by 18 s, but by 20.5 s the
            // opponent-left tip shows, and then Finish opens as a win.
            battle.StopReadTime();
            Play.Wait(18f);
            Assert.False(Play.IsOpen(SN.Finish));
            Play.Wait(2.5f);
            Assert.Equal("您的对手退出了游戏", Play.Tip);
            Play.Wait(1f);
            Assert.Equal(SN.Finish, GameManager.CurrentScene);
            Assert.True(BattleBoard.bo_success);
            Play.NoErrors();
        });
    }

    [Fact]
    public void BattleBinPriceDoublesAndNeedsTheCoins()
    {
        Fresh.Run(() =>
        {
            StartBattle();
            // With 3 coins the prices run 1, 2, 4, and NeedGold always shows the next price. 3→2,
            // 2→0, and the third tap at 0 coins gets the not-enough-coins tip.
            GameManager.CoinNum = 3;
            Play.Tap("Btn_Rubbish");
            Assert.Equal((2, "消耗2"), (GameManager.CoinNum, Play.Text("NeedGold")));
            Play.Tap("Btn_Rubbish");
            Assert.Equal((0, "消耗4"), (GameManager.CoinNum, Play.Text("NeedGold")));
            Play.Tap("Btn_Rubbish");
            Assert.Equal("对不起，您的金币不足！", Play.Tip);
            Play.NoErrors();
        });
    }

    [Fact]
    public void PkScoreChangeFollowsTheRankBand()
    {
        Fresh.Run(() =>
        {
            StartBattle();
            Host.Key(KeyCode.S);
            Play.Wait(3f);
            GameObject board = GameManager.Instance.transform.Find("Finish/BattleBoard").gameObject;
            // Sets the score and outcome, then re-activates the result board so it computes the
            // change again, and returns the difference.
            Func<int, bool, int> change = (score, win) =>
            {
                GameManager.PKScore = score;
                BattleBoard.bo_success = win;
                board.SetActive(false);
                board.SetActive(true);
                return GameManager.PKScore - score;
            };
            // Each change must stay inside its band on all 15 repeats. A win at 5000 gains 15–24
            // and at 800 gains 20–29; a loss costs 21–30 at 5000 and 16–25 at 800.
            for (int i = 0; i < 15; i++)
            {
                Assert.InRange(change(5000, true), 15, 24);
                Assert.InRange(change(5000, false), -30, -21);
                Assert.InRange(change(800, true), 20, 29);
                Assert.InRange(change(800, false), -25, -16);
            }
            Play.NoErrors();
        });
    }

    [Fact]
    public void ABattleLeftEarlyCostsThirtyAtTheNextStartOnce()
    {
        // Leaving a battle by Back in one run leaves PKScore at 970 at the next start. A third run
        // on the same data still reads 970, so the cost is taken once.
        string dir = Fresh.NewDir();
        Fresh.Run(() =>
        {
            StartBattle();
            Play.Tap("Btn_Back");
        }, dir);
        Fresh.Run(() =>
        {
            Play.Start();
            Assert.Equal(970, GameManager.PKScore);
        }, dir);
        Fresh.Run(() =>
        {
            Play.Start();
            Assert.Equal(970, GameManager.PKScore);
            Play.NoErrors();
        }, dir);
        System.IO.Directory.Delete(dir, true);
    }

    [Fact]
    public void ExchangeRefusesWrongCodesAndKeepsOutOfRangeOnes()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            Play.Tap("OpenExchange");
            Host.Type("inputField", "abcdefg");
            Assert.Equal("兑换码错误！", Play.Tip);
            // Waits 2.1 s so the error tip is gone before the next input, which Assert.Null then
            // relies on.
            Play.Wait(2.1f);
            // This code gives no tip and stores no "liubian" key, while a non-digit suffix is
            // refused and "liubian0001" grants 500 coins.
            Host.Type("inputField", "liubian9999");
            Assert.Null(Play.Tip);
            Assert.False(PlayerPrefs.HasKey("liubian"));
            Host.Type("inputField", "liubianabcd");
            Assert.Equal("兑换码错误！", Play.Tip);
            Host.Type("inputField", "liubian0001");
            Assert.Equal(500, GameManager.CoinNum);
            Play.NoErrors();
        });
    }

    [Fact]
    public void SensitiveNameAndEmptyAgeKeepTheOldValues()
    {
        Fresh.Run(() =>
        {
            Play.Start();
            string name = GameManager.MyName;
            Play.Tap("OpenData");
            Play.Tap("EditorClick");
            // A name containing the first sensitive word is refused with a tip and the field
            // returns to the old name. An empty age resets its field to 18, and confirming keeps
            // both.
            Host.Type("EditorName", "小" + DataManager.Sensitive[0]);
            Assert.Equal("您输入的内容含有敏感词汇", Play.Tip);
            Host.Type("EditorAge", "");
            Assert.Equal(name, GameManager.Instance.transform.Find("DataScene/Board2/EditorName").GetComponent<UnityEngine.UI.InputField>().text);
            Assert.Equal("18", GameManager.Instance.transform.Find("DataScene/Board2/EditorAge").GetComponent<UnityEngine.UI.InputField>().text);
            Play.Tap("CheckClick");
            Assert.Equal((name, 18), (GameManager.MyName, GameManager.MyAge));
            Play.NoErrors();
        });
    }

    [Fact]
    public void GiftsResetOnANewDayOnly()
    {
        Fresh.Run(() =>
        {
            // A stored gift day in the past and a free-coin start two days back reset the daily
            // gift count and freecointime to 0, and show the free-coin label.
            PlayerPrefs.SetString("giftday", "20000101");
            PlayerPrefs.SetInt("dailygiftnum", 8);
            PlayerPrefs.SetInt("freecointime", 5);
            PlayerPrefs.SetString("freecoinstarttime", DateTime.Now.AddDays(-2).Ticks.ToString());
            Play.Start();
            Assert.Equal(0, GameManager.DailyGiftNum);
            Assert.Equal("免费金币", Play.Text("GiftTime"));
            Assert.Equal(0, PlayerPrefs.GetInt("freecointime"));
        });
        Fresh.Run(() =>
        {
            // With today's date in yyyyMMdd stored, the count of 8 is kept and the label shows the
            // next-day text.
            PlayerPrefs.SetString("giftday", DateTime.Now.ToString("yyyyMMdd"));
            PlayerPrefs.SetInt("dailygiftnum", 8);
            Play.Start();
            Assert.Equal(8, GameManager.DailyGiftNum);
            Assert.Equal("明日领取", Play.Text("GiftTime"));
        });
    }
}
