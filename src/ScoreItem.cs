/*
 * Fills one high-score row. Any character name other than red or green, in any letter case, shows
 * the yellow sprite.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ScoreItem : MonoBehaviour
{
	public Sprite red;
	public Sprite green;
	public Sprite yellow;

	public Image img;
	public Text date;
	public Text score;

	public void SetData(ScoreInfo info)
	{
		if (info.CharacterName.ToLower() == "red") {
			img.sprite = red;
		}
		else if (info.CharacterName.ToLower() == "green") {
			img.sprite = green;
		}
		else {
			img.sprite = yellow;
		}

		date.text = info.DateScore;
		score.text = info.Score.ToString();
	}
}
