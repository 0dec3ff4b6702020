/*
 * Checks that progress saved to SaveData.json comes back on load, that a deleted file falls back
 * to 1000 coins and no upgrades, and that a scene started over a saved file shows those coins with
 * the first wave waiting.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	[Fact]
	public void SaveProgressThenLoadProgressBringsBackCoinsAndUpgrades()
	{
		Play.Start();
		SaveData.Instance.Coins = 1234;
		SaveData.Instance.CharacterIDs[2].UpgradeID = 3;
		GSF_SaveLoad.SaveProgress();
		// A fresh instance before loading makes the asserts prove the values came from the file,
		// not from memory.
		SaveData.Instance = new SaveData();
		GSF_SaveLoad.LoadProgress();
		Assert.Equal(1234, SaveData.Instance.Coins);
		Assert.Equal(3, SaveData.Instance.CharacterIDs[2].UpgradeID);
		Assert.Equal(GameMeta.GetTotalCharacters(), SaveData.Instance.CharacterIDs.Length);

		File.Delete(Path.Combine(Application.persistentDataPath, "SaveData.json"));
		GSF_SaveLoad.LoadProgress();
		Assert.Equal(1000, SaveData.Instance.Coins);
		Assert.Equal(0, SaveData.Instance.CharacterIDs[2].UpgradeID);
	}

	[Fact]
	public void SceneStartsWithSavedCoinsAndFirstWaveWaiting()
	{
		Play.Start();
		SaveData.Instance.Coins = 1500;
		GSF_SaveLoad.SaveProgress();
		string output = Play.Start(freshSave: false) + Play.Run("wait 1");
		Assert.Equal("1500", Play.Get<Text>("Canvas/Coins").text);
		Assert.Equal("WAVES 0 / 3", Play.Get<Text>("Canvas/WaveCount").text);
		Assert.True(Play.Get<Button>("Canvas/WaveScreen/WaveCall").interactable);
		Assert.DoesNotContain("Exception", output);
	}
}
