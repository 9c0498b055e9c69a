using System;
using UnityEngine;

public static class Snitch {
	private static LogType logType = LogType.Log;
	private static SnitchLevel snitchLevel = SnitchLevel.LooseLips;

	public static LogType LogType {
		get { return logType; }
		set { logType = value; }
	}

	public static SnitchLevel SnitchLevel {
		get { return snitchLevel; }
		set { snitchLevel = value; }
	}

	public static void Log(string message) {
		Log(message, null);
	}

	public static void Log(string message, UnityEngine.Object context) {
		if (WillTell(LogType.Log)) {
			Debug.Log(message, context);
		}
	}

	public static void Log(Func<string> message) {
		if (WillTell(LogType.Log)) {
			Debug.Log(message());
		}
	}

	public static void LogWarning(string message) {
		LogWarning(message, null);
	}

	public static void LogWarning(string message, UnityEngine.Object context) {
		if (WillTell(LogType.Warning)) {
			Debug.LogWarning(message, context);
		}
	}

	public static void LogError(string message) {
		LogError(message, null);
	}

	public static void LogError(string message, UnityEngine.Object context) {
		if (WillTell(LogType.Error)) {
			Debug.LogError(message, context);
		}
	}

	private static bool WillTell(LogType type) {
		if (type == LogType.Log && snitchLevel == SnitchLevel.TightLips) {
			return false;
		}
		return type == LogType.Exception || logType == LogType.Exception || type <= logType;
	}
}
