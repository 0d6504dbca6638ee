/*
 * Shows the Facebook leaderboard when enabled. It logs an analytics event, stops with a popup if
 * the SDK is not initialized, clears the grid, and then makes sure the player is logged in with
 * read and then publish permissions before calling ShowLeaderBoard. ShowLeaderBoard uploads the
 * local high score when it beats the score stored on Facebook, and separately fetches the app's
 * scores and turns them into numbered LeaderBoardItem rows. Every step is an asynchronous Graph
 * callback, and failures are reported only through native popups on Android and iOS.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using Facebook.Unity;
using UnityEngine;
using Facebook.MiniJSON;

public class LeaderBoard : MonoBehaviour
{
	public GameObject item;
	public GameObject grid;

	void OnEnable()
	{
		GoogleAnalytics.Client.SendEventHit("facebook", "leaderboard", string.Empty, -1, false);

		if (!FB.IsInitialized) {
			ShowDialogPopup("Alert", "Login facebook error.Please try later!");
			return;
		}

		foreach (Transform trans in grid.transform)
		{
			Destroy(trans.gameObject);
		}

		// A logged-in player only needs the publish permission checked; otherwise read permissions
		// come first and publish is requested inside their callback.
		if (FB.IsLoggedIn) {
			Debug.Log("Show leader board when login...");
			FB.API("/me/permissions", HttpMethod.GET, delegate(IGraphResult result) {
				Debug.Log("Raw get permissions:" + result.RawResult);
				if (result.Error != null) {
					ShowDialogPopup("Login Facebook", "Login facebook fail!");
				}
				else {
					// The parsed response is searched for publish_actions as a top-level key; when
					// it is absent, publish permission is requested before any scores are shown.
					var list = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

					if (!list.ContainsKey("publish_actions")) {
						Debug.Log("Calling LogInWithPublishPermissions...");
						var publishPermissions = new List<string>() { "publish_actions" };
						FB.LogInWithPublishPermissions(publishPermissions, delegate(ILoginResult resultLogin) {
							if (resultLogin == null) {
								Debug.Log("Login fail.....");
								ShowDialogPopup("Login Facebook", "Login facebook fail!");
								return;
							}

							// A result with no error and an empty RawResult matches neither
							// branch, so nothing is shown and no popup appears.
							if (!String.IsNullOrEmpty(resultLogin.Error)) {
								Debug.Log("Login error :" + resultLogin.Error);
								ShowDialogPopup("Login Facebook", "Login facebook fail!");
							}
							else if (!String.IsNullOrEmpty(resultLogin.RawResult)) {
								ShowLeaderBoard();
							}
						});
					}
					else {
						ShowLeaderBoard();
					}
				}
			});
		}
		else {
			var readPermissions = new List<string>() { "public_profile", "email", "user_friends" };
			FB.LogInWithReadPermissions(readPermissions, delegate(ILoginResult loginReadCallback) {
				if (loginReadCallback == null) {
					Debug.Log("Login read fail.....");

					ShowDialogPopup("Login Facebook", "Login facebook fail!");

					return;
				}

				if (!String.IsNullOrEmpty(loginReadCallback.Error)) {
					Debug.Log("Login error :" + loginReadCallback.Error);
					ShowDialogPopup("Login Facebook", "Login facebook fail!");
				}
				else if (!String.IsNullOrEmpty(loginReadCallback.RawResult)) {
					Debug.Log("Start login with read publish");
					var publishPermissions = new List<string>() { "publish_actions" };
					FB.LogInWithPublishPermissions(publishPermissions, delegate(ILoginResult result) {
						if (result == null) {
							Debug.Log("Login fail.....");
							ShowDialogPopup("Login Facebook", "Login facebook fail!");

							return;
						}

						if (!String.IsNullOrEmpty(result.Error)) {
							Debug.Log("Login error :" + result.Error);
							ShowDialogPopup("Login Facebook", "Login facebook fail!");
						}
						else if (!String.IsNullOrEmpty(result.RawResult)) {
							ShowLeaderBoard();
						}
					});
				}
			});

		}
	}

	/// <summary>
	/// Runs two independent Graph calls. The first, only when a local HighScore is saved, posts
	/// that score if Facebook has none or a lower one. The second reads up to the listed fields of
	/// the app's scores and builds the rows. The second is not made to wait for the first, so the
	/// list may not yet contain a score just posted.
	/// </summary>
	private void ShowLeaderBoard()
	{
		// GetInt returns 0 when no high score is saved, which skips the upload entirely.
		if (PlayerPrefs.GetInt("HighScore", 0) != 0) {
			FB.API("/me/scores", HttpMethod.GET, delegate(IGraphResult getscore) {
				Debug.Log("Raw score 2:" + getscore.RawResult);

				var list = new List<object>();
				object scoresH;

				// A response without a data key leaves the list empty and is treated as having no
				// score, so the local score is posted.
				if (getscore.ResultDictionary.TryGetValue("data", out scoresH)) {
					list = (List<object>) scoresH;
				}

				Debug.Log("Number score 2:" + list.Count);
				if (list.Count == 0) {
					var formH = new Dictionary<string, string>();
					formH["score"] = PlayerPrefs.GetInt("HighScore").ToString();
					FB.API("me/scores/", HttpMethod.POST, delegate(IGraphResult result) {
						Debug.Log("Submit score result 2:" + result.RawResult);
					},
						formH);
				}
				else {
					// Only the first entry is read. Convert.ToInt32 accepts whatever numeric type
					// the JSON parser produced. For example, Facebook 120 against local 150 posts
					// 150, while local 100 posts nothing.
					var playerH = (Dictionary<string, object>) list[0];
					var scoreH = Convert.ToInt32(playerH["score"]);
					Debug.Log("Score player  facebook:" + scoreH);
					if (scoreH < PlayerPrefs.GetInt("HighScore")) {
						Debug.Log("Prepare submit new score......");
						var formLower = new Dictionary<string, string>();
						formLower["score"] = PlayerPrefs.GetInt("HighScore").ToString();
						FB.API("me/scores/", HttpMethod.POST, delegate(IGraphResult result) {
							Debug.Log("Submit score result:" + result.RawResult);
						},
							formLower);
					}
				}
			});
		}

		Debug.Log("Call show leaderboard......");
		FB.API("/" + FB.AppId + "/scores?fields=score,user.limit(20)", HttpMethod.GET, delegate(IGraphResult result) {
			if (result.Error != null) {
				ShowDialogPopup("Error", "Error getting scores, please try again latter!");

				return;
			}

			Debug.Log("Get score players :" + result.RawResult);
			var scoreList = new List<object>();
			object scoresObj;
			if (result.ResultDictionary.TryGetValue("data", out scoresObj)) {
				scoreList = (List<object>) scoresObj;
			}

			HandleScoresData(scoreList);
		});

	}

	/// <summary>
	/// Each entry must carry a user dictionary with id and name, or the casts and lookups throw.
	/// Ranks start at 1 and follow the response order, because the list is not sorted here.
	/// </summary>
	void HandleScoresData(List<object> scoresResponse)
	{
		var playerScores = new List<PlayerScore>();

		foreach (object score in scoresResponse) {
			var currentScore = (Dictionary<string, object>) score;
			var user = (Dictionary<string, object>) currentScore["user"];
			var userId = (string) user["id"];
			var playerScore = new PlayerScore();
			playerScore.UserId = userId;
			playerScore.UserName = user["name"].ToString();
			playerScore.Score = GraphUtil.GetScoreFromEntry(currentScore);

			playerScores.Add(playerScore);
		}

		var sIndex = 1;
		foreach (var player in playerScores) {
			Debug.Log("Calling add new score item:" + player.UserName);
			var go = Instantiate(item);
			var scoreItem = go.GetComponent<LeaderBoardItem>();
			scoreItem.SetData(sIndex, player.UserId, player.UserName, player.Score.ToString());
			// SetParent keeps the world transform by default, so localScale is reset afterwards to
			// undo any scaling taken from the grid.
			go.transform.SetParent(grid.transform);
			go.transform.localScale = Vector3.one;
			sIndex++;
		}
	}

	/// <summary>
	/// Copies the source and sorts it by the named property through reflection. Passing isAsc false
	/// swaps the compared values, so the order becomes descending.
	/// </summary>
	private List<T> CreateSortList<T>(IEnumerable<T> dataSource, string fieldName, bool isAsc)
	{
		var list = new List<T>();
		list.AddRange(dataSource);

		Type type = typeof(T);
		var propInfo = type.GetProperty(fieldName);

		Comparison<T> comparison = (a, b) => {
			var va = isAsc ? propInfo.GetValue(a, null) : propInfo.GetValue(b, null);
			var vb = isAsc ? propInfo.GetValue(b, null) : propInfo.GetValue(a, null);

			return (va is IComparable) ? ((IComparable) va).CompareTo(vb) : 0;
		};
		list.Sort(comparison);
		return list;
	}

	/// <summary>
	/// Requests a 128 by 128 profile picture. The callback runs only when the request succeeds and
	/// returns a texture; errors and missing textures are only logged.
	/// </summary>
	static void LoadFriendImgFromID(string userID, Action<Texture2D> callback)
	{
		FB.API(
			GraphUtil.GetPictureQuery(userID, 128, 128),
			HttpMethod.GET,
			result => {

				if (result.Error != null) {
					Debug.LogError(result.Error + ": for friend " + userID);
					return;
				}

				if (result.Texture == null) {
					Debug.Log("LoadFriendImg: No Texture returned");
					return;
				}

				callback(result.Texture);

			});
	}

	private void ShowLoading()
	{
		// Other platforms show no preloader.
		switch (Application.platform) {
			case RuntimePlatform.Android:
				AndroidNativeUtility.ShowPreloader("Get leaderboard", "Please wait");
				break;
			case RuntimePlatform.IPhonePlayer:
				IOSNativeUtility.ShowPreloader();
				break;
		}
	}

	private void CloseLoading()
	{
	}

	private void ShowDialogPopup(string title, string message)
	{
		// On any platform other than Android or iOS no popup appears, and the failure goes unseen
		// apart from log lines.
		switch (Application.platform) {
			case RuntimePlatform.Android:
				AndroidMessage.Create(title, message);
				break;
			case RuntimePlatform.IPhonePlayer:
				IOSMessage.Create(title, message);
				break;
		}
	}
}
