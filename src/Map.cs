using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SixMap
{
    /// <summary>
    /// One cell of the board: holds a number (0 is empty), tells which piece styles fit here and
    /// merges three or more touching tiles of one number into the next.
    /// </summary>
    public class Map : MonoBehaviour
    {
        /// <summary>
        /// The Classic board in PlayerPrefs, one number a cell, row by row; kept with MaxNum so the
        /// piece dealt from it comes back too, and with the round's score and stars, which
        /// ClassicCtrl.Initial reads back.
        /// </summary>
        public const string RecordKey = "ClassicMap";
        /// <summary>
        /// Pause between two steps of a chain, so each merge can be seen.
        /// </summary>
        const float ComposeTime = 0.25f;

        public tk2dSprite tk2dsp;
        public tk2dSprite numsp;
        public Vector3 Pos;
        public bool bo_AI;
        public bool Bo_choose;
        public int FitLevel0;
        public int FitLevel1;

        private int num;
        public int Num
        {
            get { return num; }
            set
            {
                if (num == 7 && value != 7) GameEggsCtrl.instance.RemoveSevenList(this);
                if (num != 7 && value == 7) GameEggsCtrl.instance.AddSevenList(this);
                num = value;
                numsp.GetComponent<Renderer>().enabled = num != 0;
                if (num != 0)
                {
                    numsp.SetSprite(GameManager.Instance.GetSkin(), num.ToString());
                }
                if (!bo_AI && GameManager.CurrentScene == GameManager.SceneName.Classic)
                {
                    WriteRecord();
                }
            }
        }

        public bool Bo_Empty
        {
            get { return num == 0; }
        }

        /// <summary>
        /// Empty and open: in the tutorial only the cells TeachCtrl opens take pieces.
        /// </summary>
        public bool Bo_Open
        {
            get { return num == 0 && GetComponent<Collider>().enabled; }
        }

        void OnEnable()
        {
            GameEventManager.ClearAll += ClearAll;
            GameEventManager.GameRestart += Clear;
        }

        void OnDisable()
        {
            GameEventManager.ClearAll -= ClearAll;
            GameEventManager.GameRestart -= Clear;
        }

        void ClearAll()
        {
            Destroy(gameObject);
        }

        public void Clear()
        {
            Num = 0;
        }

        Map[][] Board
        {
            get { return bo_AI ? GameManager.AIMapArray : GameManager.MapArray; }
        }

        /// <summary>
        /// Style 1: hex 0 left of hex 1; 2: hex 0 upper-left of hex 1; 3: hex 0 lower-left of hex 1.
        /// </summary>
        static Vector3 StyleDirection(int style)
        {
            switch (style)
            {
                case 1:
                    return new Vector3(GameManager.Clearance, 0, 0);
                case 2:
                    return new Vector3(GameManager.Clearance / 2f, -GameManager.Clearance / 2f * 1.71f, 0);
                default:
                    return new Vector3(GameManager.Clearance / 2f, GameManager.Clearance / 2f * 1.71f, 0);
            }
        }

        Map Neighbour(Vector3 direction)
        {
            foreach (Map[] row in Board)
            {
                foreach (Map m in row)
                {
                    if (MyFunction.Distance(m.Pos, Pos + direction) < GameManager.Clearance / 4f)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        List<Map> Neighbours()
        {
            List<Map> list = new List<Map>();
            for (int a = 0; a < 360; a += 60)
            {
                Map m = Neighbour(Quaternion.Euler(0, 0, a) * new Vector3(GameManager.Clearance, 0, 0));
                if (m != null) list.Add(m);
            }
            return list;
        }

        /// <summary>
        /// dir 1: the partner hex lies in the style's direction from here, -1: on the opposite side, 0: either.
        /// </summary>
        public bool FitStyle(int style, int dir = 0)
        {
            if (!Bo_Open) return false;
            if (style == 0) return true;
            Map m1 = Neighbour(StyleDirection(style));
            Map m2 = Neighbour(-StyleDirection(style));
            bool fit1 = m1 != null && m1.Bo_Open;
            bool fit2 = m2 != null && m2.Bo_Open;
            if (dir == 1) return fit1;
            if (dir == -1) return fit2;
            return fit1 || fit2;
        }

        public void CheckEmpty(RandomHex rh)
        {
            for (int style = 0; style < 4; style++)
            {
                if (!rh.AllowStyle.Contains(style) && FitStyle(style))
                {
                    rh.AllowStyle.Add(style);
                }
            }
        }

        /// <summary>
        /// The touching cells holding n, this one included when it holds n.
        /// </summary>
        List<Map> Group(int n)
        {
            List<Map> group = new List<Map>();
            Stack<Map> open = new Stack<Map>();
            open.Push(this);
            while (open.Count > 0)
            {
                Map m = open.Pop();
                foreach (Map nb in m.Neighbours())
                {
                    if (nb.num == n && nb != this && !group.Contains(nb))
                    {
                        group.Add(nb);
                        open.Push(nb);
                    }
                }
            }
            if (num == n) group.Insert(0, this);
            return group;
        }

        /// <summary>
        /// Would this cell, given num (and its twin, same), make a group of three: into target with the
        /// group size as this hex's fit level; a group of two: into targetbad.
        /// </summary>
        public void CheckFitNum(int num, int style, int hexIndex, List<Map> target, List<Map> targetbad, int same = 0)
        {
            if (!FitStyle(style)) return;
            int count = Group(num).Count + 1 + same;
            if (count >= 3)
            {
                if (hexIndex == 0) FitLevel0 = count;
                else FitLevel1 = count;
                if (!target.Contains(this)) target.Add(this);
            }
            else if (count == 2 && !targetbad.Contains(this))
            {
                targetbad.Add(this);
            }
        }

        public int GroupCount()
        {
            return num == 0 ? 0 : Group(num).Count;
        }

        /// <summary>
        /// Merges while three or more touch: the others fly here and empty, this cell takes the next
        /// number (sevens make a star and empty too), then checks again with the combo one higher.
        /// </summary>
        public IEnumerator Compose(Hexagon hex)
        {
            int combo = 1;
            yield return new WaitForSeconds(ComposeTime);
            List<Map> group = Group(num);
            while (num != 0 && group.Count >= 3)
            {
                int n = num;
                foreach (Map m in group)
                {
                    if (m == this) continue;
                    GameObject go = Instantiate(Resources.Load("Compose"), m.transform.position, Quaternion.identity) as GameObject;
                    Compose c = go.GetComponent<Compose>();
                    c.bo_Opponent = hex.rh.bo_Opponent;
                    c.Set(transform.position, n, combo);
                    m.Num = 0;
                }
                if (combo > 1)
                {
                    GameObject badge = Instantiate(Resources.Load("AddScore"), transform.position, Quaternion.identity) as GameObject;
                    badge.GetComponent<AddScore>().SetCombo(combo);
                }
                MusicCtrl.Instance.PlayExplode();
                Instantiate(Resources.Load("Ex" + GameManager.SkinID), transform.position, Quaternion.identity);
                GameEggsCtrl.instance.Compose(n + 1, group.Count);
                if (n == 7)
                {
                    GameManager.CurrentStarNum++;
                    Num = 0;
                    GameObject star = Instantiate(Resources.Load("Star"), transform.position, Quaternion.identity) as GameObject;
                    star.SendMessage("Explode");
                    Destroy(star, 1f);
                }
                else
                {
                    if (GameManager.MaxNum <= n + 1)
                    {
                        GameManager.MaxNum = n + 2;
                    }
                    Num = n + 1;
                }
                combo++;
                yield return new WaitForSeconds(ComposeTime);
                group = Group(num);
            }
            hex.bo_checkover = true;
        }

        static void WriteRecord()
        {
            string record = string.Empty;
            foreach (Map[] row in GameManager.MapArray)
            {
                foreach (Map m in row)
                {
                    // 棋盘还没铺完时不保存
                    if (m == null) return;
                    record += m.num + ",";
                }
            }
            PlayerPrefs.SetString(RecordKey, record);
            PlayerPrefs.SetInt("ClassicMaxNum", GameManager.MaxNum);
            PlayerPrefs.SetInt("ClassicScore", GameManager.CurrentScore);
            PlayerPrefs.SetInt("CurrentStarNum", GameManager.CurrentStarNum);
        }

        public static void ReadRecord()
        {
            string[] nums = PlayerPrefs.GetString(RecordKey).Split(',');
            GameManager.MaxNum = PlayerPrefs.GetInt("ClassicMaxNum", 3);
            GameManager.CurrentScore = PlayerPrefs.GetInt("ClassicScore", 0);
            GameManager.CurrentStarNum = PlayerPrefs.GetInt("CurrentStarNum", 0);
            int k = 0;
            foreach (Map[] row in GameManager.MapArray)
            {
                foreach (Map m in row)
                {
                    m.Num = int.Parse(nums[k++]);
                }
            }
        }
    }
}
