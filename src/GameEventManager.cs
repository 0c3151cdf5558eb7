/*
 * A static hub of game-wide events. Components subscribe with +=; the ones shown subscribe on
 * enable and unsubscribe on disable. Any code can call the matching Trigger method to notify all
 * subscribers in subscription order. Each trigger checks for null first, because invoking a
 * delegate that has no subscribers throws a NullReferenceException.
 */
using UnityEngine;

public static class GameEventManager
{
    public delegate void GameEvent();
    public static event GameEvent GameOver, GameRestart, ClearAll, Resurrection, CheckTeach, ClearCombo, NewPlayer, CheckSkinSign;
    /// <summary>
    /// CheckData and Eggs are plain Action&lt;int&gt; fields, not events, so outside code may also
    /// assign or invoke them directly. Their triggers pass the int to every handler, and each
    /// handler filters on it, as GameEggs does by ID.
    /// </summary>
    public static System.Action<int> CheckData, Eggs;

    #region GameOver
    public static void TriggerGameOver()
    {
        if (GameOver != null)
        {
            GameOver();
        }
    }
    #endregion

    #region GameRestart
    public static void TriggerGameRestart()
    {
        if (GameRestart != null)
        {
            GameRestart();
        }
    }
    #endregion

    #region ClearAll
    public static void TriggerClearAll()
    {
        if (ClearAll != null)
        {
            ClearAll();
        }
    }
    #endregion

    #region Resurrection
    public static void TriggerResurrection()
    {
        if (Resurrection != null)
        {
            Resurrection();
        }
    }
    #endregion

    #region CheckTeach
    public static void TriggerCheckTeach()
    {
        if (CheckTeach != null)
        {
            CheckTeach();
        }
    }
    #endregion

    #region ClearCombo
    public static void TriggerClearCombo()
    {
        if (ClearCombo != null)
        {
            ClearCombo();
        }
    }
    #endregion

    #region NewPlayer
    public static void TriggerNewPlayer()
    {
        if (NewPlayer != null)
        {
            NewPlayer();
        }
    }
    #endregion

    #region CheckSkinSign
    public static void TriggerCheckSkinSign()
    {
        if (CheckSkinSign != null)
        {
            CheckSkinSign();
        }
    }
    #endregion

    #region CheckData
    public static void TriggerCheckData(int DataID)
    {
        if (CheckData != null)
        {
            CheckData(DataID);
        }
    }
    #endregion

    #region Eggs
    public static void TriggerEggs(int EggID)
    {
        if (Eggs != null)
        {
            Eggs(EggID);
        }
    }
    #endregion
}
