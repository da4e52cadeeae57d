using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Files a bug report: the screenshot and the console log go to a folder of their own under
/// persistentDataPath/BugReports, where the report server would have received them.
/// isSendingBugReport is set by the caller and cleared here once the report is written.
/// </summary>
public class PosBugReporter
{
	public static bool isSendingBugReport = false;

	public static void ReportBug(Texture2D screenshot, string consoleLog)
	{
		string folder = Path.Combine(Path.Combine(Application.persistentDataPath, "BugReports"),
		                             DateTime.Now.ToString("yyyyMMdd-HHmmss-fff"));
		Directory.CreateDirectory(folder);

		File.WriteAllText(Path.Combine(folder, "Log.txt"),
		                  "Version: " + PosGuiLayers.GameVersion + "\nScene: " + PosUnityHelper.GetLoadedLevelName() + "\n\n" + consoleLog);
		File.WriteAllBytes(Path.Combine(folder, "Screenshot.png"), screenshot.EncodeToPNG());

		Debug.Log("Bug report written to " + folder);
		isSendingBugReport = false;
	}
}
