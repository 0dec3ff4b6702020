/*
 * Looks up each character's price, health, damage and speed in a fixed table indexed by character
 * and level, and wraps them in a CharacterMeta. Names and the table's first dimension both hold
 * six entries and must stay equal in length, since SaveData sizes its per-character records from
 * GetTotalCharacters. GetMetaList gives every character's level-0 purchase entry, and
 * IsUpgradeAvailable compares a saved upgrade level with the table's five levels.
 */
using System.Collections.Generic;

/// <summary>
/// The character table: characters 0 to 4 are soldiers, the last one is the barrier. Level 0 is the
/// purchase, levels 1 to 4 the upgrades.
/// </summary>
public static class GameMeta {

	static readonly string[] Names = { "Spearman", "Hunter", "Guard", "Veteran", "Champion", "Barrier" };

	// Per character and level: coins price, health, damage, speed.
	static readonly int[,,] Table = {
		{ { 100, 50, 10, 1 }, { 100, 60, 12, 1 }, { 150, 70, 14, 1 }, { 200, 80, 16, 2 }, { 250, 100, 20, 2 } },
		{ { 150, 60, 12, 1 }, { 120, 70, 14, 1 }, { 170, 80, 16, 1 }, { 220, 90, 18, 2 }, { 270, 110, 22, 2 } },
		{ { 200, 70, 14, 1 }, { 140, 80, 16, 1 }, { 190, 90, 18, 1 }, { 240, 100, 20, 2 }, { 290, 120, 24, 2 } },
		{ { 250, 80, 16, 1 }, { 160, 90, 18, 1 }, { 210, 100, 20, 1 }, { 260, 110, 22, 2 }, { 310, 130, 26, 2 } },
		{ { 300, 90, 18, 1 }, { 180, 100, 20, 1 }, { 230, 110, 22, 1 }, { 280, 120, 24, 2 }, { 330, 140, 28, 2 } },
		{ { 150, 50, 0, 0 }, { 100, 75, 0, 0 }, { 150, 100, 0, 0 }, { 200, 125, 0, 0 }, { 250, 150, 0, 0 } }
	};

	/// <summary>
	/// No range check: a character above 5 or a level above 4 throws; character 1 at level 2 gives
	/// Hunter with price 170, health 80, damage 16 and speed 1.
	/// </summary>
	public static CharacterMeta GetCharacterMeta(int character, int level){
		CharacterMeta meta = new CharacterMeta ();
		meta.CharacterName = Names [character];
		meta.CharacterAttributes.CoinsPrice = Table [character, level, 0];
		meta.CharacterAttributes.Health = Table [character, level, 1];
		meta.CharacterAttributes.Damage = Table [character, level, 2];
		meta.CharacterAttributes.Speed = Table [character, level, 3];
		return meta;
	}

	public static List<CharacterMeta> GetMetaList(){
		List<CharacterMeta> list = new List<CharacterMeta> ();
		for (int i = 0; i < GetTotalCharacters (); i++) {
			list.Add (GetCharacterMeta (i, 0));
		}
		return list;
	}

	public static int GetTotalCharacters(){
		return Names.Length;
	}

	/// <summary>
	/// True while a next level exists: UpgradeID 3 gives 4 &lt; 5, true; UpgradeID 4 gives 5 &lt;
	/// 5, false.
	/// </summary>
	public static bool IsUpgradeAvailable(int character){
		return SaveData.Instance.CharacterIDs [character].UpgradeID + 1 < Table.GetLength (1);
	}
}

public class CharacterMeta {
	public string CharacterName;
	public CharacterAttributes CharacterAttributes = new CharacterAttributes ();
}

public class CharacterAttributes {
	public int CoinsPrice;
	public float Health;
	public float Damage;
	public float Speed;
}
