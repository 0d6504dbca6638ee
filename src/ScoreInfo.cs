/*
 * Holds one locally saved high score: character, date text, score.
 */
using UnityEngine;

public class ScoreInfo
{
	public string CharacterName { get; set;}
	public string DateScore { get; set;}
	public int Score { get; set;}
}
