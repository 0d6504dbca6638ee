/*
 * Fills one leaderboard row with a rank, a name and a score. Ranks 1 to 3 also get their own
 * background color and a shared text color. It then asks the Graph API for the user's large
 * profile picture and puts it into the avatar once the request returns.
 */
using System.Linq.Expressions;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardItem : MonoBehaviour
{
	public Color first;
	public Color second;
	public Color three;
	public Color textColor;

	public RawImage avatar;
	public Text txtName;
	public Text txtScore;
	public Text txtIndex;

	Image image;

	// Use this for initialization
	void Awake()
	{
		// Alpha is forced to 1 so that inspector colors left transparent still show.
		textColor.a = 1;
		first.a = 1;
		second.a = 1;
		three.a = 1;
		// SetData uses this Image, so Awake must run first; for an active prefab, Instantiate runs
		// Awake before it returns.
		image = GetComponent<Image>();
	}

	void Start()
	{
	}

	public void SetData(int index, string userId, string name, string score)
	{
		// Ranks above 3 keep the prefab's own text colors and background.
		if (index == 1 || index == 2 || index == 3) {
			txtIndex.color = txtName.color = txtScore.color = textColor;
		}

		switch (index) {
			case 1:
				image.color = first;
				break;
			case 2:
				image.color = second;
				break;
			case 3:
				image.color = three;
				break;
			default:
				break;
		}

		txtIndex.text = index.ToString();
		txtName.text = name;
		txtScore.text = score;

		FB.API(
			GraphUtil.GetPictureQuery(userId, null, null, "large"),
			HttpMethod.GET,
			result => {

				if (result.Error != null) {
					Debug.LogError(result.Error + ": for friend " + userId);
					return;
				}

				if (result.Texture == null) {
					Debug.Log("LoadFriendImg: No Texture returned");
					return;
				}
				// The row may have been destroyed while the request was pending.
				if (avatar == null) {
					return;
				}
				Debug.Log("Show avatar user:" + userId);
				avatar.texture = result.Texture;

			});
	}
}
