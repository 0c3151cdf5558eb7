/*
 * Shows the player's battle rank with its gold reward and scales the board in; OnDisable shrinks
 * it to 0.1 so the next enable scales it up again.
 */
using UnityEngine;


public class VersionCtrl : MonoBehaviour {

    public GameObject Board;
    public TextMesh T_Rank;
    public TextMesh T_Glod;
    int Reward;

    void OnEnable()
    {
        T_Rank.text = "您的限时对战排名：" + GameManager.BattleRank;
        CheckReward(GameManager.BattleRank);

        iTween.ScaleTo(Board, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
    }

    void OnDisable()
    {
        Board.transform.localScale = Vector3.one * 0.1f;
    }

    void Btn_Down()
    {
        MusicCtrl.Instance.Play(9, false);
    }

    void Btn_GetReward()
    {
    }

    void Btn_Close()
    {
        GameManager.Instance.CloseScene(GameManager.SceneName.VersionInfo);
    }

    /// <summary>
    /// Bands: ranks 1, 2 and 3 get 2000, 1500 and 1000; ranks up to 50, 200, 500, 1000, 2000 and
    /// 9999 get 700 down to 200; anything above 9999 gets 100. For example, rank 120 gives 600.
    /// </summary>
    void CheckReward(int rank)
    {
        if (rank == 1)
        {
            Reward = 2000;
        }
        else if (rank == 2)
        {
            Reward = 1500;
        }
        else if (rank == 3)
        {
            Reward = 1000;
        }
        else if (rank <= 50)
        {
            Reward = 700;
        }
        else if (rank <= 200)
        {
            Reward = 600;
        }
        else if (rank <= 500)
        {
            Reward = 500;
        }
        else if (rank <= 1000)
        {
            Reward = 400;
        }
        else if (rank <= 2000)
        {
            Reward = 300;
        }
        else if (rank <= 9999)
        {
            Reward = 200;
        }
        else
        {
            Reward = 100;
        }

        T_Glod.text = "+" + Reward;
    }
}
