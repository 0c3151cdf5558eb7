/*
 * Holds a player's profile and stats as plain fields. SetData fills them from a server data
 * dictionary, and the getHeadImage coroutine adds a head image. GetHeadImage hands the loading to
 * GameManager.Instance, and waitHeadRefresh tells callers when loading is done. Loaded images are
 * cached by URL through GameManager.Get and GameManager.Set.
 */
using UnityEngine;
using System.Collections;

public class Player
{
	/// <summary>
	/// Filled by casting the integer logintype value from the data.
	/// </summary>
	public enum LoginType
	{
		YK=0, WX=1, QQ=2
	}
	public enum GenderType
	{
		无=0, 男=1, 女=2
	}
	public Player.LoginType logintype = LoginType.YK;
	public Player.GenderType gender = GenderType.无;


	public string accountid;
	public string headimg;
	public string nickname=string.Empty;
	public string city;
	public string userid;
	public string targetid;
	public int score;
	public int popstar;
	public int scorerank;
	public int timescore;
	public int wincount;
	public int wincountrank;
	public int gold;
	/// <summary>
	/// Starts at 1000 and keeps that value until the data supplies a PKscore key.
	/// </summary>
	public int PKscore = 1000;
	public int age;
	public int status;
	public int skinlist;
	public int selectskin;
	public int picsharecount;
	public int videocount;
	public int PKwincount;
	public int PKrank;
     public float xpos;
     public float ypos;	
	
	public bool waitHeadRefresh;
	public Sprite headImage;	


	/// <summary>
	/// Player is a plain class with no StartCoroutine of its own, so it passes itself and the size
	/// to GameManager.Instance.
	/// </summary>
	public void GetHeadImage(string size=null)
    {
        GameManager.Instance.GetHeadImage(this, size);
    }
	public IEnumerator getHeadImage(string size)
	{
        // Stays true from here until one frame after loading ends, including failed loads.
        waitHeadRefresh = true;
        if (string.IsNullOrEmpty(headimg))
        {
            // An empty or missing headimg clears any earlier image.
            headImage = null;
        }
        else
        {
            string headurl = null;
            // The last character of headimg is replaced by size, so "abc0" with size "64" becomes
            // "abc64".
            if (size != null) headurl = headimg.Substring(0, headimg.Length-1) + size;
            else headurl = headimg;   
        
            // A cache hit skips the download. The key includes the size, so each size is cached
            // separately.
            headImage = GameManager.Get(headurl);
            if (headImage == null)
            {
                WWW www = new WWW(headurl);
                yield return www;
                // On a download error, headImage stays null and nothing is cached.
                if (www.error == null)
                {
                    headImage = Sprite.Create(www.texture, 
                        new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                    GameManager.Set(headurl, headImage);
                }
                www.Dispose();
            }
        }
        yield return null;        
        waitHeadRefresh = false;    
    }
	public void SetData(DataArgs da)
	{
        // Only keys present in the data are copied. Absent keys leave their fields as they were,
        // so a partial update keeps earlier values.
        if (da.Data.ContainsKey("accountid"))
        {
            this.accountid = da.Data["accountid"].ToString();
        }
    	if (da.Data.ContainsKey("userid"))
		{
			this.userid = da.Data["userid"].ToString();
		}
		if (da.Data.ContainsKey("nickname"))
		{
			this.nickname = da.Data["nickname"].ToString();
		}
		if (da.Data.ContainsKey("headimg"))
		{
			this.headimg = da.Data["headimg"].ToString();
		}
		if (da.Data.ContainsKey("city"))
		{
			this.city = da.Data["city"].ToString();
		}
		// targetid is the only key whose null value is skipped rather than converted.
		if (da.Data.ContainsKey("targetid")&&da.Data["targetid"]!=null)
		{
			this.targetid = da.Data["targetid"].ToString();
		}
		if (da.Data.ContainsKey("score"))
		{
			// int.Parse throws a FormatException on text that is not a whole number, which ends
			// SetData with the earlier fields already set.
			this.score = int.Parse(da.Data["score"].ToString());
		}
		if (da.Data.ContainsKey("popstar"))
		{
			this.popstar= int.Parse(da.Data["popstar"].ToString());
		}
		if (da.Data.ContainsKey("scorerank"))
		{
			this.scorerank= int.Parse(da.Data["scorerank"].ToString());
		}
		if (da.Data.ContainsKey("timescore"))
		{
			this.timescore = int.Parse(da.Data["timescore"].ToString());
		}
		if (da.Data.ContainsKey("wincount"))
		{
			this.wincount = int.Parse(da.Data["wincount"].ToString());
		}
		if (da.Data.ContainsKey("wincountrank"))
		{
			this.wincountrank = int.Parse(da.Data["wincountrank"].ToString());
        }
        if (da.Data.ContainsKey("PKscore"))
        {
            this.PKscore = int.Parse(da.Data["PKscore"].ToString());
        }
        if (da.Data.ContainsKey("PKwincount"))
        {
            this.PKwincount = int.Parse(da.Data["PKwincount"].ToString());
        }
        if (da.Data.ContainsKey("PKrank"))
        {
            this.PKrank = int.Parse(da.Data["PKrank"].ToString());
        }
        if (da.Data.ContainsKey("status"))
        {
            this.status = int.Parse(da.Data["status"].ToString());
        }
        if (da.Data.ContainsKey("gender"))
        {
            // The cast accepts any integer, so a value such as 5 yields a GenderType with no named
            // member.
            this.gender = (Player.GenderType)(int.Parse(da.Data["gender"].ToString()));
        }
        if (da.Data.ContainsKey("logintype"))
        {
            this.logintype = (Player.LoginType)(int.Parse(da.Data["logintype"].ToString()));
        }
        if (da.Data.ContainsKey("age"))
        {
            this.age = int.Parse(da.Data["age"].ToString());
        }
		if (da.Data.ContainsKey("gold"))
		{
			this.gold = int.Parse(da.Data["gold"].ToString());
		}
        if (da.Data.ContainsKey("skinlist"))
        {
            this.skinlist = int.Parse(da.Data["skinlist"].ToString());
        }
        if (da.Data.ContainsKey("selectskin"))
        {
            this.selectskin = int.Parse(da.Data["selectskin"].ToString());
        }
		if (da.Data.ContainsKey("picsharecount"))
		{
			this.picsharecount = int.Parse(da.Data["picsharecount"].ToString());
		}
		if (da.Data.ContainsKey("videocount"))
		{
			this.videocount = int.Parse(da.Data["videocount"].ToString());
		}
        if (da.Data.ContainsKey("xpos"))
        {
            // float.Parse uses the current culture, so the expected decimal separator follows the
            // device settings.
            this.xpos =float.Parse(da.Data["xpos"].ToString());
        }
        if (da.Data.ContainsKey("ypos"))
        {
            this.ypos =float.Parse(da.Data["ypos"].ToString());
        }
	}
}
