/*
 * Keeps one object alive across scene loads that registers the device's push ID with a server.
 * When Start finds that no registration has been recorded for today's day of the month, it asks
 * UM_NotificationController for the ID and sends it in an HTTP GET. The day is saved only on
 * success, so a failure leads to another try on the next launch.
 */
using System;
using System.Collections;
using UnityEngine;

public class Manager : MonoBehaviour
{
	public string server = "http://203.0.113.10:6228";

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start()
	{
		// For example, with 14 stored and today being the 15th, registration runs; the default 0
		// never equals a real day, so the first launch always registers.
		if (PlayerPrefs.GetInt("RegistrationId", 0) !=  DateTime.Now.Day) {
			UM_NotificationController.OnPushIdLoadResult += OnPushIdLoaded;
			UM_NotificationController.Instance.RetrieveDevicePushId();	    
		}
	}

	void OnPushIdLoaded(UM_PushRegistrationResult res)
	{
		if (res.IsSucceeded) {
			StartCoroutine(SendRequest(res.deviceId));
		}
		else {
			Debug.Log("Error get device token.........");
		}
	}

	IEnumerator SendRequest(string registrationId)
	{
		Debug.Log("Call send registration....:" + registrationId);
		// All spaces are removed from the finished URL, including those inside the device model
		// name.
		var url = string.Format(server + "?Handler=PushDeviceId&DeviceId={0}&DeviceName={1}&GameName=bean&Platform={2}&RegistrationId={3}&sign=1", SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceModel, Application.platform, registrationId).Replace(" ", string.Empty);
		WWW www = new WWW(url);
		yield return www;

		if (string.IsNullOrEmpty(www.error)) {
			PlayerPrefs.SetInt("RegistrationId", DateTime.Now.Day );
		}
	}

}
