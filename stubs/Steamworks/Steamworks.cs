// Stand-in for Steamworks.NET (the Steam client's API). Steam never runs here: SteamManager.Initialized
// is false, so the game takes its offline path; the other members only compile and report failure.
using System;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized { get { return false; } }
}

namespace Steamworks
{
	public struct UserStatsReceived_t { }
	public struct UserStatsStored_t { }

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(); }
	}

	public static class SteamUserStats
	{
		public static bool RequestCurrentStats() { return false; }
		public static bool GetStat(string name, out int data) { data = 0; return false; }
		public static bool GetStat(string name, out float data) { data = 0; return false; }
		public static bool SetStat(string name, int data) { return false; }
		public static bool SetStat(string name, float data) { return false; }
		public static bool GetAchievement(string name, out bool achieved) { achieved = false; return false; }
		public static bool SetAchievement(string name) { return false; }
		public static bool IndicateAchievementProgress(string name, uint current, uint max) { return false; }
		public static bool StoreStats() { return false; }
	}
}
