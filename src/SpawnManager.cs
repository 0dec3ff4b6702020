/*
 * Manages one spawn point. Clicking it while it is free opens the buy-soldier menu, and a buy
 * button then instantiates a character prefab here and marks the point occupied. Several spawns
 * can share the same buy buttons, so each registers a listener on them, and isMenuOpen picks the
 * spawn that actually spawns; the cancel buttons clear it. The spawned soldier is named by its
 * prefab index, which SoldierAI parses later to load its stats and charge its price.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class SpawnManager : MonoBehaviour 
{
	public GameObject BuySoldier;


    [HideInInspector]
	public GameObject current_target;

	public GameObject Spawn_Buttons;

	[HideInInspector]
	public bool isSelected;
	/// <summary>
	/// Sprite and color shown while this spawn's menu is open; OnMouseUp swaps them with the
	/// originals saved in Start.
	/// </summary>
	public Sprite spr;
	public Color Clr;
	private Color originalColor;

	private Sprite originalSprite;
    private bool stop;
	/// <summary>
	/// True only while this spawn's buy menu is open, cleared on the other spawns that share its
	/// buttons. Every such spawn listens to the same buttons, so this flag picks the spawn that reacts.
	/// </summary>
	private bool isMenuOpen;
    
    private float temp;

    /// <summary>
    /// Set once a soldier is spawned here; OnMouseUp ignores an occupied spawn.
    /// </summary>
    public bool is_occupied;

	public Vector3 Rotation;
	void Start () {
		GameManager.Instance.isMove = false;
		originalSprite = gameObject.GetComponent<SpriteRenderer>().sprite;
        GameMechanics.Instance.SetSpawn(gameObject);
        GameMechanics.Instance.Player_Cancel.onClick.AddListener(() => CallCancelButton());
        GameMechanics.Instance.Barrier_Cancel.onClick.AddListener(() => CallCancelButton());
        GameMechanics.Instance.Upgrade_Cancel.onClick.AddListener(() => CallCancelButton());
        // With several buttons, each button's name is the prefab index it spawns; a lone button
        // always spawns index 5.
        if (Spawn_Buttons.transform.childCount > 1)
			for (int i = 0; i < Spawn_Buttons.transform.childCount; i++)
			{
				
				// Copied to a local inside the loop so each lambda captures its own button name
				// rather than a shared one.
				string current = Spawn_Buttons.transform.GetChild(i).name;
				Spawn_Buttons.transform.GetChild(i).GetComponent<Button>().onClick.AddListener(() => SpawnPlayer(int.Parse(current)));
			}
		else
			Spawn_Buttons.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => SpawnPlayer(5));

        originalColor = gameObject.GetComponent<SpriteRenderer>().color;
    }

    private void CallCancelButton() {
        isMenuOpen = false;
    }

    private void OnMouseUp() {
		// Acts only when Horizontal and Vertical are both zero, or when Vertical3 is zero.
		if((CrossPlatformInputManager.GetAxis("Horizontal") == 0 && CrossPlatformInputManager.GetAxis("Vertical") == 0) || CrossPlatformInputManager.GetAxis("Vertical3")==0)
			if (!is_occupied) {
				// The current sprite serves as the open or closed state: the original sprite opens
				// the menu, and any other sprite is restored to the original look.
				if (gameObject.GetComponent<SpriteRenderer>().sprite == originalSprite)
				{
					gameObject.GetComponent<SpriteRenderer>().sprite = spr;
					gameObject.GetComponent<SpriteRenderer>().color = Clr;
					BuySoldier.SetActive(true);
                    GameMechanics.Instance.Soldier_Gold.text = "" + GameMechanics.Instance.Coins;
                    GameMechanics.Instance.Barrier_Gold.text = "" + GameMechanics.Instance.Coins;
                    GameMechanics.Instance.Upgrade_Gold.text = "" + GameMechanics.Instance.Coins;
                    CheckSoldierPrice();
                    // The loop also reaches this spawn, so isMenuOpen is set after it. Otherwise
                    // every spawn sharing these buttons would stay able to spawn.
                    foreach (Transform spawn in GameMechanics.Instance.Spawns)
                        if (spawn.GetComponent<SpawnManager>().Spawn_Buttons == Spawn_Buttons)
                            spawn.GetComponent<SpawnManager>().isMenuOpen = false;
                    isMenuOpen = true;
				} else
				{
					gameObject.GetComponent<SpriteRenderer>().sprite = originalSprite;
					gameObject.GetComponent<SpriteRenderer>().color = originalColor;
				}
			}
	}

	public void CheckSoldierPrice()
	{
		// With several buttons, the last character is left out. With one button, only the last
		// character is shown. Each button is on only while its price is covered.
		if (BuySoldier.transform.GetChild(2).childCount>1)
		{
			// Index i is both the button child and the character index, so the buttons must follow
			// character order and number at least GetTotalCharacters() - 1. Example: with 6
			// characters, buttons 0 to 4 show characters 0 to 4 at level 0.
			for (int i = 0; i < GameMeta.GetTotalCharacters() - 1; i++)
			{
				BuySoldier.transform.GetChild(2).GetChild(i).GetChild(0).GetComponent<Text>().text = GameMeta.GetCharacterMeta(i, 0).CharacterAttributes.CoinsPrice + "";
				BuySoldier.transform.GetChild(2).GetChild(i).GetChild(1).GetComponent<Text>().text = GameMeta.GetMetaList()[i].CharacterName + "";

				BuySoldier.transform.GetChild(2).GetChild(i).GetComponent<Button>().interactable = GameMeta.GetCharacterMeta(i, 0).CharacterAttributes.CoinsPrice <= SaveData.Instance.Coins;
			}
		}else
		{
			BuySoldier.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = GameMeta.GetCharacterMeta(GameMeta.GetTotalCharacters()-1, 0).CharacterAttributes.CoinsPrice + "";
			BuySoldier.transform.GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().text = GameMeta.GetMetaList()[GameMeta.GetTotalCharacters() - 1].CharacterName + "";

			BuySoldier.transform.GetChild(2).GetChild(0).GetComponent<Button>().interactable = GameMeta.GetCharacterMeta(GameMeta.GetTotalCharacters() - 1, 0).CharacterAttributes.CoinsPrice <= SaveData.Instance.Coins;
		}
	}

    GameObject currentPlayer;
	public void SpawnPlayer(int index) {

        // Every spawn sharing the buttons receives this call; only the one with its menu open
        // proceeds.
        if (isMenuOpen) {
            currentPlayer = Instantiate(GameMechanics.Instance.PlayerPrefabs[index], gameObject.transform.position, Quaternion.Euler(Rotation));

            if (currentPlayer.GetComponent<SoldierAI>() != null)
            {
                currentPlayer.GetComponent<SoldierAI>().currentSpawn = gameObject;
            }
			GameMechanics.Instance.Player_Spawns.Add(gameObject);
            // SoldierAI.Start parses this name, and Start runs after this call returns, so the
            // index is in place in time; the coin price is charged there, not here.
            currentPlayer.name = index.ToString();
			GetComponent<SpriteRenderer>().enabled = false;
            // Locks the buy buttons until CheckSoldierPrice sets them again on the next opening.
            if (BuySoldier.transform.GetChild(2).childCount > 1)
            {
                for (int i = 0; i < GameMechanics.Instance.PlayerPrefabs.Length - 1; i++)
                {

                    BuySoldier.transform.GetChild(2).GetChild(i).GetComponent<Button>().interactable = false;
                }
            }
            else {
                BuySoldier.transform.GetChild(2).GetChild(0).GetComponent<Button>().interactable = false;
            }
			BuySoldier.SetActive(false);
			GameMechanics.Instance.UpdateGoldText();
            // Blocks OnMouseUp on this spawn from now on.
            is_occupied = true;
			isMenuOpen = false;
		}
	}
	

}
