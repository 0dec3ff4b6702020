using System;

/// <summary>
/// The saved progress: coins and each character's upgrade level.
/// </summary>
[Serializable]
public class SaveData {

	public static SaveData Instance = new SaveData ();

	public int Coins = 1000;
	public CharacterID[] CharacterIDs;

	public SaveData(){
		CharacterIDs = new CharacterID[GameMeta.GetTotalCharacters ()];
		for (int i = 0; i < CharacterIDs.Length; i++) {
			CharacterIDs [i] = new CharacterID ();
		}
	}
}

[Serializable]
public class CharacterID {
	public int UpgradeID;
}
