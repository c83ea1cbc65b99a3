using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Usage events. There is no analytics server: each event is kept, in order, in events and
/// written to the log.
/// </summary>
public class Analytics
{
	private static Analytics instance;

	public static Analytics Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Analytics();
			}
			return instance;
		}
	}

	/// <summary>
	/// Entries read "Name: details".
	/// </summary>
	public List<string> events = new List<string>();

	public void Log(string eventName, string details)
	{
		string entry = eventName + ": " + details;
		events.Add(entry);
		Debug.Log("Analytics " + entry);
	}

	public void LogScreen(string screenName)
	{
		Log("Screen", screenName);
	}

	public void Log_Garage_EquipBasicColor(string presetName)
	{
		Log("Garage_EquipBasicColor", presetName);
	}
}
