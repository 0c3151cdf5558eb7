using System.Collections.Generic;

/// <summary>
/// A server reply: its fields by name, the rank rows and the requesting player.
/// </summary>
public class DataArgs
{
	public Dictionary<string, object> Data = new Dictionary<string, object>();
	public List<Player> Ranks = new List<Player>();
	public Player dataPlayer;
}
