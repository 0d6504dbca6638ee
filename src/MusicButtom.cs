/*
 * Shows the on sprite when the Music preference is 0 or unset, otherwise the off sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicButtom : MonoBehaviour
{
	public Image image;
	public Sprite musicOn;
	public Sprite musicOff;

	void OnEnable ()
	{
		DisplayButton();
	}

	private void DisplayButton()
	{
		if (PlayerPrefs.GetInt("Music", 0) == 0) {
			image.sprite = musicOn;
		}
		else {
			image.sprite = musicOff;
		}
	}
}
