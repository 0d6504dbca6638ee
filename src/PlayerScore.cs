/*
 * Holds one Facebook leaderboard entry: user id, name, avatar, score.
 */
using UnityEngine;

public class PlayerScore
{
	public string UserId{ get; set; }

	public string UserName{ get; set; }

	public Texture2D Avatar{ get; set; }
	
	public int Score { get; set;}
}
