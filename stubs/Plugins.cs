// Stand-ins for the mobile plug-ins that only run on a device (analytics, native dialogs and
// preloaders, sharing, push notifications): each prints one line with its name and what it was given.
using System;
using UnityEngine;

static class PluginLog
{
	public static void Print(string name, params object[] given)
	{
		Console.WriteLine(name + ": " + string.Join(" | ", given));
	}
}

public class GoogleAnalytics
{
	public static readonly GoogleAnalytics Client = new GoogleAnalytics();

	public void SendEventHit(string eventCategory, string eventAction, string eventLabel, long eventValue, bool nonInteraction)
	{
		PluginLog.Print("GoogleAnalytics.SendEventHit", eventCategory, eventAction, eventLabel, eventValue, nonInteraction);
	}
}

public class AndroidMessage
{
	public static void Create(string title, string message)
	{
		PluginLog.Print("AndroidMessage", title, message);
	}
}

public class IOSMessage
{
	public static void Create(string title, string message)
	{
		PluginLog.Print("IOSMessage", title, message);
	}
}

public class AndroidNativeUtility
{
	public static void ShowPreloader(string title, string message)
	{
		PluginLog.Print("AndroidNativeUtility.ShowPreloader", title, message);
	}
}

public class IOSNativeUtility
{
	public static void ShowPreloader()
	{
		PluginLog.Print("IOSNativeUtility.ShowPreloader");
	}
}

public class UM_ShareUtility
{
	public static void FacebookShare(string text, Texture2D texture)
	{
		PluginLog.Print("UM_ShareUtility.FacebookShare", text, texture.width + " x " + texture.height);
	}
}

public class UM_PushRegistrationResult
{
	public bool IsSucceeded;
	public string deviceId;
}

public class UM_NotificationController
{
	public static readonly UM_NotificationController Instance = new UM_NotificationController();

	public static event Action<UM_PushRegistrationResult> OnPushIdLoadResult;

	/// <summary>Answers at once with a succeeded result carrying a new device id.</summary>
	public void RetrieveDevicePushId()
	{
		OnPushIdLoadResult?.Invoke(new UM_PushRegistrationResult { IsSucceeded = true, deviceId = Guid.NewGuid().ToString("N") });
	}
}
