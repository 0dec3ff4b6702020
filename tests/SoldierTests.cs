/*
 * Tests for buying, upgrading and aiming soldiers and for barriers, driven by spawn-point clicks
 * and menu presses. Prices and stats shown in the menus are checked against SoldierAI,
 * WeaponLauncher and SaveData. Bought objects are found by root names that follow the button
 * index, such as /0 or /2, and /5 is the barrier. Coins are often set directly on
 * SaveData.Instance to make buttons affordable or not.
 */
using System.Linq;
using HWRWeaponSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class SoldierTests
{
	static bool Interactable(string path) => Play.Get<Button>(path).interactable;

	[Fact]
	public void BuyingASoldierPlacesItAndChargesItsPriceOnTheNextFrame()
	{
		Play.Start();
		Play.Run("click PlayerSpawns/SpawnA");
		var spawn = Play.Get<SpriteRenderer>("PlayerSpawns/SpawnA");
		Assert.Equal("SpawnOpen", spawn.sprite.name);
		Assert.Equal(1, spawn.color.g);
		Assert.True(Play.Find("Canvas/BuySoldierMenu").activeSelf);
		Assert.Equal(new[] { "1000", "1000", "1000" }, new[] { "BuySoldierMenu", "BuyBarrierMenu", "UpgradeScreen" }.Select(m => Text("Canvas/" + m + "/Gold")));
		Assert.Equal("200", Text("Canvas/BuySoldierMenu/Buttons/2/Price"));
		Assert.Equal("Guard", Text("Canvas/BuySoldierMenu/Buttons/2/Name"));
		Assert.All(Enumerable.Range(0, 5), i => Assert.True(Interactable("Canvas/BuySoldierMenu/Buttons/" + i)));

		Play.Run("press Canvas/BuySoldierMenu/Buttons/2");
		var soldier = Play.Find("/2");
		Assert.Equal(Play.Find("PlayerSpawns/SpawnA").transform.position.ToString(), soldier.transform.position.ToString());
		Assert.False(spawn.enabled);
		Assert.True(Play.Get<SpawnManager>("PlayerSpawns/SpawnA").is_occupied);
		Assert.False(Play.Find("Canvas/BuySoldierMenu").activeSelf);
		Assert.False(Interactable("Canvas/BuySoldierMenu/Buttons/2"));
		// The price is not taken on the press: Coins still reads 1000 right after it and 800 only
		// after 0.1 s, so the charge lands on the next frame.
		Assert.Equal("1000", Text("Canvas/Coins"));
		Play.Run("wait 0.1");
		Assert.Equal("800", Text("Canvas/Coins"));
		Assert.Equal(800, SaveData.Instance.Coins);
		// The Guard (button 2) starts with 70 health and 14 damage, and its weapon's EnemyDamage
		// is given the same 14.
		Assert.Equal((70f, 14f), (soldier.GetComponent<SoldierAI>().health, soldier.GetComponent<SoldierAI>().damage));
		Assert.Equal(14, Play.Get<WeaponLauncher>("/2/Weapon").EnemyDamage);
	}

	[Fact]
	public void BuyButtonsFollowThePriceAndCancelOrAnOccupiedSpawnBuysNothing()
	{
		Play.Start();
		SaveData.Instance.Coins = 160;
		Play.Run("click PlayerSpawns/SpawnA");
		// With 160 coins only buttons 0 and 1 are usable, so both cost at most 160, while the
		// Guard's 200 is out of reach.
		Assert.Equal(new[] { true, true, false, false, false }, Enumerable.Range(0, 5).Select(i => Interactable("Canvas/BuySoldierMenu/Buttons/" + i)));
		Assert.Contains("2 is not interactable", Play.Run("press Canvas/BuySoldierMenu/Buttons/2"));

		Play.Run("press Canvas/BuySoldierMenu/Cancel");
		Assert.False(Play.Find("Canvas/BuySoldierMenu").activeSelf);
		// Invoking the click directly after Cancel must spawn nothing, because the menu no longer
		// belongs to a spawn.
		Play.Get<Button>("Canvas/BuySoldierMenu/Buttons/0").onClick.Invoke();
		Assert.Null(Play.Find("/0"));

		SaveData.Instance.Coins = 120;
		Play.Run("click PlayerSpawns/SpawnA", "click PlayerSpawns/SpawnA");
		// With 120 coins only button 0 is usable; it costs 100 (see the 600-coin check below), and
		// button 1 costs more than 120.
		Assert.Equal(new[] { true, false, false, false, false }, Enumerable.Range(0, 5).Select(i => Interactable("Canvas/BuySoldierMenu/Buttons/" + i)));
		// Clicking SpawnB again after buying there must not reopen the menu, and SpawnA, which was
		// only clicked, stays unoccupied.
		Play.Run("click PlayerSpawns/SpawnB", "press Canvas/BuySoldierMenu/Buttons/0", "click PlayerSpawns/SpawnB");
		Assert.False(Play.Find("Canvas/BuySoldierMenu").activeSelf);
		Assert.False(Play.Get<SpawnManager>("PlayerSpawns/SpawnA").is_occupied);
	}

	[Fact]
	public void SoldierTargetsTheNearestZombieThrowsSpearsUntilItDiesThenIdles()
	{
		Play.Start();
		Play.Run("click PlayerSpawns/SpawnA", "press Canvas/BuySoldierMenu/Buttons/0", "press Canvas/WaveScreen/WaveCall", "wait 8");
		var soldier = Play.Find("/0");
		var look = soldier.GetComponentInChildren<AILook>();
		var zombie = Mechanics.Zombie[0].GetComponent<ZombieAI>();
		Assert.Same(zombie.gameObject, look.target);
		Assert.Equal("Attack", soldier.GetComponent<Animator>().state);
		bool spearHidden = false;
		// Up to 30 steps of 0.1 s let the zombie die, while the loop records whether the spear was
		// ever hidden, which shows that a throw took place.
		for (int i = 0; i < 30 && zombie.health > 0; i++)
		{
			Play.Run("wait 0.1");
			spearHidden |= !soldier.GetComponent<SoldierAI>().Spear.activeSelf;
		}
		Assert.True(spearHidden);
		Assert.Equal(0, zombie.health);
		var toTarget = zombie.transform.position - soldier.transform.position;
		toTarget.y = 0;
		// The offset is flattened to the ground plane and normalized, and the soldier's forward
		// must lie within a squared distance of 0.05 of it, so the soldier faces the zombie on the
		// level.
		Assert.InRange(Vector3.SqrMagnitude(soldier.transform.rotation * new Vector3(0, 0, 1) - toTarget * (1 / toTarget.magnitude)), 0, 0.05f);
		Play.Run("wait 30");
		Assert.Equal(6, Mechanics.GameEndCount);
		Assert.Null(look.target);
		Assert.Equal("Idle", soldier.GetComponent<Animator>().state);
	}

	[Fact]
	public void EachUpgradeAppliesTheLevelItsButtonShowsUpToLevelFour()
	{
		Play.Start();
		SaveData.Instance.Coins = 5000;
		Play.Run("click PlayerSpawns/SpawnA", "press Canvas/BuySoldierMenu/Buttons/2", "click PlayerSpawns/SpawnB", "press Canvas/BuySoldierMenu/Buttons/2", "wait 0.1");
		var soldier = Play.Find("/2").GetComponent<SoldierAI>();
		var other = Mechanics.Soldier[1].GetComponent<SoldierAI>();
		Play.Run("click /2");
		Assert.True(Play.Find("Canvas/UpgradeButton").activeSelf);
		Assert.True(Play.Get<SpriteRenderer>("PlayerSpawns/SpawnA").enabled);
		Assert.False(Play.Get<SpriteRenderer>("PlayerSpawns/SpawnB").enabled);
		Play.Run("press Canvas/UpgradeButton");
		Assert.True(Play.Find("Canvas/UpgradeScreen").activeSelf);
		// Level 2 shows price 190, health 90, damage 18 and speed 1, but it cannot be bought while
		// level 1 has not been taken.
		Assert.Equal(new[] { "190", "90", "18", "1" }, new[] { "Price", "Health", "Damage", "Speed" }.Select(t => Text("Canvas/UpgradeScreen/Levels/2/" + t)));
		Assert.Contains("2 is not interactable", Play.Run("press Canvas/UpgradeScreen/Levels/2"));
		Play.Run("press Canvas/UpgradeScreen/Cancel");
		Assert.False(Play.Find("Canvas/UpgradeScreen").activeSelf);

		int coins = SaveData.Instance.Coins;
		Play.Run("click /2", "press Canvas/UpgradeButton", "press Canvas/UpgradeScreen/Levels/1");
		// Level 1 raises the Guard from 70/14 to 80/16, and its weapon damage with it, for 140
		// coins.
		Assert.Equal((80f, 16f), (soldier.health, soldier.damage));
		Assert.Equal(16, Play.Get<WeaponLauncher>("/2/Weapon").EnemyDamage);
		Assert.Equal(coins - 140, SaveData.Instance.Coins);
		Assert.False(Play.Find("Canvas/UpgradeScreen").activeSelf);
		SaveData.Instance.Coins = 150;
		Play.Run("click /2", "press Canvas/UpgradeButton");
		// With 150 coins, level 2 at 190 is out of reach even though it is the next level.
		Assert.False(Interactable("Canvas/UpgradeScreen/Levels/2"));
		SaveData.Instance.Coins = coins;
		Play.Run("press Canvas/UpgradeScreen/Cancel", "click /2", "press Canvas/UpgradeButton");
		// After level 1 only the next level, 2, is usable; levels already taken and those further
		// ahead stay locked.
		Assert.Equal(new[] { false, true, false, false }, Enumerable.Range(1, 4).Select(i => Interactable("Canvas/UpgradeScreen/Levels/" + i)));

		Play.Run("press Canvas/UpgradeScreen/Levels/2", "click /2", "press Canvas/UpgradeButton", "press Canvas/UpgradeScreen/Levels/3");
		Assert.DoesNotContain("Exception", Play.Run("click /2", "press Canvas/UpgradeButton", "press Canvas/UpgradeScreen/Levels/4", "click /2", "press Canvas/UpgradeButton"));
		coins = SaveData.Instance.Coins;
		// Pressing level 4 again after reaching it costs nothing and changes nothing: health 120,
		// damage 24 and index 4 remain. The other Guard stays at 70 health and level 0.
		Play.Get<Button>("Canvas/UpgradeScreen/Levels/4").onClick.Invoke();
		Assert.Equal((120f, 24f, 4), (soldier.health, soldier.damage, soldier.current_index));
		Assert.Equal(coins, SaveData.Instance.Coins);
		Assert.Equal((70f, 0), (other.health, other.current_index));
	}

	[Fact]
	public void UpgradeScreenShowsAndUpgradesOnlyTheLastClickedSoldier()
	{
		Play.Start();
		Play.Run("click PlayerSpawns/SpawnA", "press Canvas/BuySoldierMenu/Buttons/0", "click PlayerSpawns/SpawnB", "press Canvas/BuySoldierMenu/Buttons/2", "wait 0.1");
		Play.Run("click /2", "click /0");
		// The last click wins: currentSoldier holds /0's NavMeshAgent, so the screen shows /0's
		// level 1 (price 100, health 60) rather than the Guard's.
		Assert.Same(Play.Get<UnityEngine.AI.NavMeshAgent>("/0"), GameManager.Instance.currentSoldier);
		Play.Run("press Canvas/UpgradeButton");
		Assert.Equal(new[] { "100", "60" }, new[] { "Price", "Health" }.Select(t => Text("Canvas/UpgradeScreen/Levels/1/" + t)));
		Play.Run("press Canvas/UpgradeScreen/Levels/1");
		Assert.Equal((1, 0), (Play.Get<SoldierAI>("/0").current_index, Play.Get<SoldierAI>("/2").current_index));
		// 600 = 1000 − 100 for soldier 0 − 200 for the Guard − 100 for /0's level-1 upgrade.
		Assert.Equal(600, SaveData.Instance.Coins);
	}

	[Fact]
	public void BarrierDrawsTheZombiesUntilItBreaksThenTheyGoBackToTheGate()
	{
		Play.Start();
		Play.Run("press Canvas/WaveScreen/WaveCall", "wait 3", "click PlayerSpawns/SpawnC");
		Assert.Equal(("150", "Barrier"), (Text("Canvas/BuyBarrierMenu/Buttons/Barrier/Price"), Text("Canvas/BuyBarrierMenu/Buttons/Barrier/Name")));
		Play.Run("press Canvas/BuyBarrierMenu/Buttons/Barrier", "wait 0.1");
		var barrier = Play.Find("/5");
		Assert.Equal(Play.Find("PlayerSpawns/SpawnC").transform.position.ToString(), barrier.transform.position.ToString());
		// Ground holds just the barrier, and the first zombie switches its target to it.
		Assert.Equal(new[] { barrier.transform }, Mechanics.Ground);
		Assert.Equal(850, SaveData.Instance.Coins);
		Assert.Equal(50, barrier.GetComponent<Barrier>().health);
		var zombie = Mechanics.Zombie[0].GetComponent<ZombieAI>();
		Assert.Same(barrier, zombie.currentTarget);
		Play.Run("wait 8");
		// Within eight seconds the zombie has reached the barrier and started hitting it; five
		// more seconds break it.
		Assert.Equal("Attack", zombie.anim.state);
		Assert.True(barrier.GetComponent<Barrier>().health < 50);
		Play.Run("wait 5");
		Assert.NotNull(Play.Find("BrokenWall(Clone)"));
		Play.Run("wait 3");
		Assert.True(barrier == null);
		// Renaming the BrokenWall and then finding no other one shows that exactly one was
		// spawned.
		Play.Find("BrokenWall(Clone)").name = "Counted";
		Assert.Null(Play.Find("BrokenWall(Clone)"));
		Assert.Empty(Mechanics.Ground);
		// With the barrier gone, Ground is empty and the zombie turns back to the gate.
		Assert.Equal("Gate", zombie.currentTarget.name);
	}

	[Fact]
	public void PickingAZombieMarksItAloneAndMakesItTheSoldiersTarget()
	{
		Play.Start();
		Play.Run("click PlayerSpawns/SpawnA", "press Canvas/BuySoldierMenu/Buttons/0", "wait 0.1", "click /0", "press Canvas/WaveScreen/WaveCall", "wait 6");
		var first = Mechanics.Zombie[0].gameObject;
		var second = Mechanics.Zombie[1].gameObject;
		Play.Run("click Zombie(Clone)");
		// Child 0 of a zombie is its marker, and only the most recently picked zombie has it
		// active.
		Assert.True(first.transform.GetChild(0).gameObject.activeSelf);
		second.SendMessage("OnMouseUp");
		Assert.False(first.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(second.transform.GetChild(0).gameObject.activeSelf);
		Assert.Same(second, Play.Find("/0/Weapon").GetComponent<AILook>().target);
		Play.Run("wait 0.1");
		// A frame later AILook still holds the picked zombie, since it keeps any target that is
		// active and carries its tag instead of taking the nearest.
		Assert.Same(second, Play.Find("/0/Weapon").GetComponent<AILook>().target);
	}
}
