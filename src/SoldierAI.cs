/*
 * Drives a placed soldier. On start it loads its stats and charges its price, each frame it turns
 * toward the target set on its child AILook, and it runs the shared upgrade screen. Every soldier
 * adds listeners to the same upgrade buttons, cancel button and upgrade button on GameMechanics.
 * is_selected decides which soldier acts: clicking a soldier sets it, and clicking another clears
 * it. The soldier's name must be its character index as an integer, because Start,
 * SetCharacterMeta and the upgrade methods parse it. current_index and current_update advance
 * together on each upgrade and pick the next level's price and the next button to enable.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class SoldierAI : MonoBehaviour
{
	public Animator anim;
	
	[Header("Player Attributes (For Debugging)")]
	
	public float health = 10f;
	public float damage = 10f;
	/// <summary>
	/// Upgrade level passed to GameMeta.GetCharacterMeta. It starts at 0, rises by one per upgrade,
	/// and UpgradeSoldier stops raising it at 4.
	/// </summary>
	[HideInInspector]
	public int current_index;
	/// <summary>
	/// Spawn point that created this soldier, set by SpawnManager.SpawnPlayer; OnMouseUp matches
	/// Player_Spawns against it by name.
	/// </summary>
	[HideInInspector]
	public GameObject currentSpawn;

	private NavMeshAgent agent;
	public GameObject spawn_active;
	public GameObject Spear;

    /// <summary>
    /// Index of the upgrade button that UpgradeScreen may enable. Button i offers level i + 1, so
    /// after one upgrade this is 1 and button 1 offers level 2.
    /// </summary>
    int current_update = 0;

	/// <summary>
	/// Gates every shared-button handler so only the clicked soldier reacts. CancelButton and
	/// UpgradeSoldier clear it, and so does a click on another soldier.
	/// </summary>
	private bool is_selected;

    GameObject look_target;
    int index;
	
	void Start () {
		Debug.Log("Soldier Name"+gameObject.name);
		anim = GetComponent<Animator>();
		agent = GetComponent<NavMeshAgent>();
        // Parsed from the name SpawnManager gives the instance right after Instantiate; Start runs
        // later, so the name is already set.
        index = int.Parse(gameObject.name);
        look_target = GetComponentInChildren<HWRWeaponSystem.AILook>().target;
		// Called before the loop below, so the UpgradeSoldier listener is added to each shared
		// button before UpgradeScreen is.
		SetCharacterMeta();
		GameMechanics.Instance.SetSoldier(gameObject);
        GetComponentInChildren<HWRWeaponSystem.WeaponLauncher>().EnemyDamage = (int)damage;
		for (int i = 0; i < GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).childCount; i++) {
			GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).GetChild(i).GetComponent<Button>().onClick.AddListener(UpgradeScreen);
        }
        

		GameMechanics.Instance.Upgrade_Cancel.onClick.AddListener(CancelButton);
		GameMechanics.Instance.UpgradeButton.GetComponent<Button>().onClick.AddListener(UpgradeScreenEnable);
	}

	void OnDestroy () {
		for (int i = 0; i < GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).childCount; i++) {
			GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).GetChild(i).GetComponent<Button>().onClick.RemoveListener(UpgradeScreen);
			GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).GetChild(i).GetComponent<Button>().onClick.RemoveListener(UpgradeSoldier);
		}
		GameMechanics.Instance.Upgrade_Cancel.onClick.RemoveListener(CancelButton);
		GameMechanics.Instance.UpgradeButton.GetComponent<Button>().onClick.RemoveListener(UpgradeScreenEnable);
	}

	void Update () {
        if (GetComponentInChildren<HWRWeaponSystem.AILook>().target)
        {
			Quaternion rot = Quaternion.LookRotation(GetComponentInChildren<HWRWeaponSystem.AILook>().target.transform.position - transform.position);
			// The x and z components of the look rotation are zeroed before blending, keeping only
			// its y and w parts.
			rot.x = 0;
			rot.z = 0;

            // Lerping by deltaTime * 3 eases toward the target: at 60 frames per second each frame
            // closes about 5% of the remaining gap.
            transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.deltaTime * 3f);
        }
	}
	
	public void SetCharacterMeta()
	{
		Debug.Log("Soldier");


		// Charges the price of this character's saved upgrade level when the soldier starts, then
		// copies the balance to GameMechanics and its coin label.
		SaveData.Instance.Coins -= GameMeta.GetCharacterMeta(index,SaveData.Instance.CharacterIDs[int.Parse(gameObject.name)].UpgradeID).CharacterAttributes.CoinsPrice;
		GameMechanics.Instance.Coins = SaveData.Instance.Coins;
		GameMechanics.Instance.Coin.text = "" + SaveData.Instance.Coins;
		// Health and damage come from that same level's attributes.
		health = GameMeta.GetCharacterMeta(int.Parse(gameObject.name), SaveData.Instance.CharacterIDs[int.Parse(gameObject.name)].UpgradeID).CharacterAttributes.Health;
		damage = GameMeta.GetCharacterMeta(int.Parse(gameObject.name), SaveData.Instance.CharacterIDs[int.Parse(gameObject.name)].UpgradeID).CharacterAttributes.Damage;
		// Each soldier adds UpgradeSoldier to every shared upgrade button; OnDestroy removes it.
		for (int i = 0; i < GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).childCount; i++)
		{
			GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).GetChild(i).GetComponent<Button>().onClick.AddListener(UpgradeSoldier);
		}
	}

    void CancelButton()
    {
        // Deselects this soldier and locks every upgrade button, so clicks on them do nothing
        // until the soldier is chosen again.
        is_selected = false;
        for (int i = 0; i < GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).childCount; i++)
        {
            GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).GetChild(i).GetComponent<Button>().interactable = false;
        }
    }

    public void UpgradeSoldier()
    {
        if (is_selected)
        {
			// Level 4 is the cap; at the cap a click only deselects.
			if (current_index < 4)
			{
				current_index++;
				for (int i = 0; i < GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).childCount; i++)
				{
					GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).GetChild(i).GetComponent<Button>().interactable = false;
				}

				// Reloads stats from the new level and pushes damage to the weapon launcher as an
				// int.
				health = GameMeta.GetCharacterMeta(int.Parse(gameObject.name), current_index).CharacterAttributes.Health;
				damage = GameMeta.GetCharacterMeta(int.Parse(gameObject.name), current_index).CharacterAttributes.Damage;
				GetComponentInChildren<HWRWeaponSystem.WeaponLauncher>().EnemyDamage = (int)damage;
				GameMechanics.Instance.UpgradeScreen.SetActive(false);
                // The price charged is the new level's, the same value UpgradeScreen compared with
                // the balance.
                SaveData.Instance.Coins -= GameMeta.GetCharacterMeta(int.Parse(gameObject.name), current_index).CharacterAttributes.CoinsPrice;
                GameMechanics.Instance.Coins = SaveData.Instance.Coins;
                GameMechanics.Instance.Coin.text = "" + GameMechanics.Instance.Coins;
				// Advancing current_update along with current_index keeps the next enabled button
				// offering level current_index + 1.
				current_update++;
			}
			
			// Cleared even at the cap, so the next shared-button click is ignored until the
			// soldier is clicked again.
			is_selected = false;
		}
	}

    private void UpgradeScreenEnable()
    {

        GameMechanics.Instance.UpgradeButton.SetActive(false);
        GameMechanics.Instance.UpgradeScreen.SetActive(true);

		GameMechanics.Instance.UpdateGoldText();



        // Only the selected soldier fills the labels. The if covers just this loop, so every
        // soldier still calls UpgradeScreen below, which checks is_selected itself.
        if (is_selected)
        for (int i = 0; i < GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).childCount; i++) {
            // Button i shows level i + 1, with children 0 to 3 holding price, health, damage and
            // speed.
            GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).GetChild(i).GetChild(0).GetComponent<Text>().text = "" + GameMeta.GetCharacterMeta(int.Parse(gameObject.name), i + 1).CharacterAttributes.CoinsPrice;
            GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).GetChild(i).GetChild(1).GetComponent<Text>().text = "" + GameMeta.GetCharacterMeta(int.Parse(gameObject.name), i + 1).CharacterAttributes.Health;
            GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).GetChild(i).GetChild(2).GetComponent<Text>().text = "" + GameMeta.GetCharacterMeta(int.Parse(gameObject.name), i + 1).CharacterAttributes.Damage;
            GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).GetChild(i).GetChild(3).GetComponent<Text>().text = "" + GameMeta.GetCharacterMeta(int.Parse(gameObject.name), i + 1).CharacterAttributes.Speed;
		}

        UpgradeScreen();
    }

    /// <summary>
    /// Enables only the button at current_update, and only when this soldier is selected, an
    /// upgrade exists, and coins cover the price of the next level.
    /// </summary>
    private void UpgradeScreen() {

        // Example: with current_index 1 and current_update 1, button 1 is enabled only if coins
        // reach the level 2 price. Once current_update reaches the button count, no button is
        // enabled.
        if (is_selected &&
            GameMeta.IsUpgradeAvailable(int.Parse(gameObject.name)) &&
			current_update < GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).childCount &&
			SaveData.Instance.Coins >= GameMeta.GetCharacterMeta(int.Parse(gameObject.name), current_index + 1).CharacterAttributes.CoinsPrice)
			GameMechanics.Instance.UpgradeScreen.transform.GetChild(2).GetChild(current_update).GetComponent<Button>().interactable = true;
	}

	/// <summary>
	/// Deselects the previous current player and makes this soldier current. Among the occupied
	/// spawns it shows only this soldier's spawn sprite, then hands this NavMeshAgent to
	/// GameManager for movement.
	/// </summary>
	private void OnMouseUp() {
        GameMechanics.Instance.UpgradeButton.SetActive(true);
        if (GameMechanics.Instance.current_Player != null)
            GameMechanics.Instance.current_Player.GetComponent<SoldierAI>().is_selected = false;
        GameMechanics.Instance.current_Player = gameObject;
        for (int i = 0; i < GameMechanics.Instance.Player_Spawns.Count; i++)
        {
            if (GameMechanics.Instance.Player_Spawns[i].name != currentSpawn.name)
            {
                GameMechanics.Instance.Player_Spawns[i].GetComponent<SpriteRenderer>().enabled = false;
            }
            else
            {
                GameMechanics.Instance.Player_Spawns[i].GetComponent<SpriteRenderer>().enabled = true;
            }
        }
        is_selected = true;
        GameManager.Instance.currentSoldier = agent;
		GameManager.Instance.isMove = true;
	}

	public void StartShooting() { anim.Play("Attack"); }
	public void Idle() { anim.Play("Idle");  }

    /// <summary>
    /// Sets the launcher's attack flag and hides the spear object; SpearActive shows it again.
    /// </summary>
    public void ThrowProjectile() {
        GetComponentInChildren<HWRWeaponSystem.WeaponLauncher>().is_attack = true;
        if (Spear != null)
        {
            Spear.SetActive(false);
        }
    }
    public void SpearActive()
    {
        if (Spear != null)
        {
            Spear.SetActive(true);
        }
    }
}
