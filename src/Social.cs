/*
 * Connects game UI actions to the Facebook SDK: it initializes the SDK, invites friends, fetches
 * app scores and shares a screenshot. Inviting and the leaderboard need a logged-in user. If the
 * user is not logged in, each first asks for publish permission and goes on only when the login
 * result has no error and a non-empty raw result. Failures show a native popup, but only on
 * Android or iOS.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Social : MonoBehaviour
{
	private void Start()
	{
		if (!FB.IsInitialized)
		{
			// Init is skipped if any earlier instance already initialized the SDK.
			FB.Init(OnInitFacebook, null, null);
		}
	}
	
	public void InviteFriend()
	{
		GoogleAnalytics.Client.SendEventHit("facebook", "Invite friend", string.Empty, -1, false);
		if (FB.IsLoggedIn)
		{
			OpenInvite();
		}
		else
		{
			var publishPermissions = new List<string>() { "publish_actions" };
			// A null result or an error shows the failure popup. A result with no error and an
			// empty raw result does nothing, so the invite is quietly dropped.
			FB.LogInWithPublishPermissions(publishPermissions, delegate(ILoginResult result)
			{
				if (result == null)
				{
					Debug.Log("Login fail.....");
					ShowDialogPopup("Login Facebook", "Login facebook fail!");
				}
				else
				{
					if (!string.IsNullOrEmpty(result.Error))
					{
						Debug.Log("Login error :" + result.Error);
						ShowDialogPopup("Login Facebook", "Login facebook fail!");
					}
					else if (!string.IsNullOrEmpty(result.RawResult))
					{
						OpenInvite();
					}
				}
			});
		}
	}

	private void OpenInvite()
	{
		FB.AppRequest("Funny game", null, null, null, null, string.Empty, string.Empty, delegate(IAppRequestResult request)
		{
			Debug.Log("App request result:" + request.RawResult);
		});
	}

	private void OnInitFacebook()
	{
		Debug.Log("Init complete:" + FB.IsInitialized);
	}

	public void ShowLeaderBoard()
	{
		if (FB.IsLoggedIn)
		{
			OpenLeaderBoad();
		}
		else if (FB.IsInitialized)
		{
			var publishPermissions = new List<string>() { "publish_actions" };
			FB.LogInWithPublishPermissions(publishPermissions, OnLoginFBHandler);
		}
		else
		{
			ShowDialogPopup("Login", "Login facebook fail!!");
		}
	}

	private void OnLoginFBHandler(ILoginResult result)
	{
		if (result == null)
		{
			Debug.Log("Login fail.....");
			ShowDialogPopup("Login Facebook", "Login facebook fail!");
		}
		else
		{
			if (!string.IsNullOrEmpty(result.Error))
			{
				Debug.Log("Login error :" + result.Error);
				ShowDialogPopup("Login Facebook", "Login facebook fail!");
			}
			else if (!string.IsNullOrEmpty(result.RawResult))
			{
				Debug.Log("Login success.........." + result.RawResult);
				OpenLeaderBoad();
			}
		}
	}

	private void OpenLeaderBoad()
	{
		FB.API("/app/scores?fields=score,user.limit(30)", HttpMethod.GET, delegate(IGraphResult result)
		{
			// The scores are only logged and never displayed.
			Debug.Log("Get score player :" + result.RawResult);
		});
	}

	public void ShareScreenShot()
	{
		Debug.Log("Start calling post facebook....");
		StartCoroutine(PostFBScreenshot());
	}

	private IEnumerator PostFBScreenshot()
	{
		// ReadPixels copies whatever is in the frame buffer, so waiting for the end of the frame
		// means the captured image is fully rendered.
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
		tex.Apply();
		UM_ShareUtility.FacebookShare("game hay", tex);
		// The texture is freed right after the share call, so it is not kept across frames.
		Destroy(tex);
	}

	private void ShowDialogPopup(string title, string message)
	{
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			AndroidMessage.Create(title, message);
			break;
		case RuntimePlatform.IPhonePlayer:
			IOSMessage.Create(title, message);
			break;
		// Other platforms, including the editor, show no message.
		default:
			break;
		}
	}
}
