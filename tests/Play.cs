/*
 * Start points PERSISTENT_DATA_PATH at a new temporary folder unless freshSave is false, seeds
 * Random with 7 and runs Program.Start. Run passes each command to Program.Execute in order. Both
 * return the console output written in the meantime, which tests search for messages such as
 * blocked presses.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene with a fresh save folder and plays commands through the example.</summary>
static class Play
{
	public static string SaveFolder;

	public static string Start(bool freshSave = true)
	{
		if (freshSave)
		{
			SaveFolder = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid());
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
		}
		UnityEngine.Random.InitState(7);
		return Capture(Program.Start);
	}

	public static string Run(params string[] commands) => Capture(() => Array.ForEach(commands, Program.Execute));

	static string Capture(Action action)
	{
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			// Restoring the console even when a command throws keeps later tests from writing into
			// this test's StringWriter.
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public static GameObject Find(string path) => GameObject.Find(path);
	public static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();
	public static string Text(string path) => Get<Text>(path).text;
	public static GameMechanics Mechanics => GameMechanics.Instance;
}
