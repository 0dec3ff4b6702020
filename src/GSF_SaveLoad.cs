using System.IO;
using UnityEngine;

/// <summary>
/// Writes SaveData as JSON under persistentDataPath and reads it back.
/// </summary>
public static class GSF_SaveLoad {

	static string SavePath {
		get { return Path.Combine (Application.persistentDataPath, "SaveData.json"); }
	}

	public static void SaveProgress(){
		File.WriteAllText (SavePath, JsonUtility.ToJson (SaveData.Instance));
	}

	public static void LoadProgress(){
		if (File.Exists (SavePath)) {
			SaveData.Instance = JsonUtility.FromJson<SaveData> (File.ReadAllText (SavePath));
		} else {
			SaveData.Instance = new SaveData ();
		}
	}
}
