/*
 * Drives the wave loop through Play commands and checks what the scene shows after each step. A
 * wave call hides the wave screen, starts the countdown and spawns zombies. Calling early pays
 * coins, and each wave also comes on its own when the timer runs out. Zombies walk to the gate and
 * hit it, and a broken gate fails the level. Killed zombies pay loot and return to the pool, and
 * clearing the last wave completes and saves the level.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class WaveTests
{

	/// <summary>
	/// Zero damage on the zombie prefab leaves the gate whole, so waves can run their full time
	/// without the level failing.
	/// </summary>
	static void StartHarmless()
	{
		Play.Start();
		Play.Get<ZombieAI>("Prefabs/Zombie").damage = 0;
	}

	[Fact]
	public void WaveCallStartsTheClockAndSpawnsTheWaveAtTheSpawnsInTurn()
	{
		StartHarmless();
		Play.Run("press Canvas/WaveScreen/WaveCall");
		Assert.False(Play.Find("Canvas/WaveScreen").activeSelf);
		Assert.Equal("WAVE: 1 / 3", Text("Canvas/WaveCount"));
		Assert.Equal(Play.Find("CameraWavePos").transform.position.ToString(), Play.Find("MainCamera").transform.position.ToString());
		Play.Run("wait 0.1");
		// Only a tenth of a second has passed, yet the timer already reads 00:39.
		Assert.Equal("<size=48>00:39</size>", Text("Canvas/WaveScreen/WaveTimer"));
		Play.Run("wait 9");
		Assert.Equal(3, Mechanics.Zombie.Count);
		// The first and third zombies spawn left of x = 0 and the second spawns right of it, so
		// spawns are used in turn.
		Assert.Equal(new[] { true, false, true }, Mechanics.Zombie.Select(z => z.position.x < 0));
		Assert.All(Mechanics.Zombie, z => Assert.InRange(z.position.z, 1, 29));
	}

	[Fact]
	public void EarlyCallPaysTwoCoinsPerSecondLeftAndBringsTheNextWaveAtOnce()
	{
		StartHarmless();
		// At 19.5 s the button is still inactive and no coins have been paid; one more second
		// makes the early call available.
		Play.Run("press Canvas/WaveScreen/WaveCall", "wait 19.5");
		Assert.Equal(1000, Mechanics.Coins);
		Assert.Contains("WaveCall is not active", Play.Run("press Canvas/WaveScreen/WaveCall"));
		Play.Run("wait 1");
		Assert.True(Play.Get<Button>("Canvas/WaveScreen/WaveCall").interactable);
		// "<size=48>" is 9 characters and "00:" 3 more, so index 12 starts the two seconds digits.
		int secondsLeft = int.Parse(Text("Canvas/WaveScreen/WaveTimer").Substring(12, 2));
		Play.Run("press Canvas/WaveScreen/WaveCall");
		// Each second left on the clock pays 2 coins, so 15 seconds left gives 1030.
		Assert.Equal(1000 + 2 * secondsLeft, SaveData.Instance.Coins);
		Assert.Equal((1000 + 2 * secondsLeft).ToString(), Text("Canvas/Coins"));
		Assert.Equal("WAVE: 2 / 3", Text("Canvas/WaveCount"));
	}

	[Fact]
	public void LeftAloneTheNextWaveComesAtZeroAndNoneAfterTheLast()
	{
		StartHarmless();
		Play.Run("press Canvas/WaveScreen/WaveCall", "wait 39.5");
		Assert.Equal("WAVE: 1 / 3", Text("Canvas/WaveCount"));
		Play.Run("wait 1");
		Assert.Equal("WAVE: 2 / 3", Text("Canvas/WaveCount"));
		Play.Run("wait 30");
		Assert.Equal("WAVE: 3 / 3", Text("Canvas/WaveCount"));
		Play.Run("wait 60");
		// Three waves of three zombies give 9, and no fourth wave follows.
		Assert.Equal(9, Mechanics.Zombie.Count);
		Assert.False(Play.Find("Canvas/WaveScreen").activeSelf);
	}

	[Fact]
	public void ZombieRunsToTheGateAndEachAttackLoopHitsIt()
	{
		Play.Start();
		Play.Run("press Canvas/WaveScreen/WaveCall", "wait 13");
		var zombie = Mechanics.Zombie[0].GetComponent<ZombieAI>();
		Assert.Equal("Attack", zombie.anim.state);
		Assert.True(zombie.agent.isStopped);
		// The squared distance is compared with Range, so Range acts as a squared radius.
		Assert.InRange(Vector3.SqrMagnitude(zombie.transform.position - Play.Find("Gate").transform.position), 0, zombie.Range);
		float health = Play.Get<MainObjective>("Gate").health;
		Play.Run("wait 1");
		// Each attack loop takes 10 health off the gate, and the label shows the rounded value
		// with a percent sign.
		Assert.Equal(health - 10, Play.Get<MainObjective>("Gate").health);
		Assert.Equal(Mathf.Round(health - 10) + "%", Text("Canvas/GateHealth"));
	}

	[Fact]
	public void GateAtZeroBreaksRemovesSoldiersTurnsZombiesAndFailsTheLevel()
	{
		Play.Start();
		// Buys a soldier at SpawnA, calls the wave, then selects the soldier and upgrades it
		// before the gate breaks.
		Play.Run("click PlayerSpawns/SpawnA", "press Canvas/BuySoldierMenu/Buttons/0", "press Canvas/WaveScreen/WaveCall", "wait 4", "click /0", "press Canvas/UpgradeButton");
		var soldier = Mechanics.Soldier[0];
		Play.Run("call Gate GetDamage 100");
		Assert.Equal("0%", Text("Canvas/GateHealth"));
		Assert.True(Play.Find("BrokenGate").activeSelf);
		Assert.False(Play.Get<MeshRenderer>("Gate/Model").enabled);
		Assert.False(Play.Find("PlayerSpawns").activeSelf);
		Play.Run("wait 0.1");
		// Unity's == makes a destroyed object equal null.
		Assert.True(soldier == null);
		int coins = SaveData.Instance.Coins;
		Play.Run("press Canvas/UpgradeScreen/Levels/1");
		Assert.Equal(coins, SaveData.Instance.Coins);
		Assert.Equal("VictoryPoint", Mechanics.Zombie[0].GetComponent<ZombieAI>().currentTarget.name);
		Assert.False(Play.Find("Canvas/LevelFailed").activeSelf);
		Play.Run("wait 1");
		Assert.True(Play.Find("Canvas/LevelFailed").activeSelf);
	}

	[Fact]
	public void KilledZombiePaysLootAtTheEndOfDeadAndGoesBackToThePool()
	{
		StartHarmless();
		Play.Run("press Canvas/WaveScreen/WaveCall", "wait 9");
		var zombie = Mechanics.Zombie[0].gameObject;
		// 30 damage kills the zombie at once, but its 10 coins of loot are paid only after the
		// Dead animation ends.
		Play.Run("call Zombie(Clone) ApplyDamage 30");
		Assert.Equal("Dead", zombie.GetComponent<Animator>().state);
		Assert.DoesNotContain(zombie.transform, Mechanics.Zombie);
		Assert.Equal("Untagged", zombie.tag);
		Assert.Equal("1000", Text("Canvas/Coins"));
		Play.Run("wait 1.6");
		Assert.Equal("1010", Text("Canvas/Coins"));
		// One kill leaves GameEndCount at 8.
		Assert.Equal(8, Mechanics.GameEndCount);
		Assert.False(zombie.activeSelf);
		Assert.False(Play.Find("Canvas/WaveCleared").activeSelf);
		// After 35 seconds the pooled zombie comes back in the next wave with its full 30 health.
		Play.Run("wait 35");
		Assert.True(zombie.activeSelf);
		Assert.Contains(zombie.transform, Mechanics.Zombie);
		Assert.Equal(30, zombie.GetComponent<ZombieAI>().health);
	}

	[Fact]
	public void EveryWaveOfKillsShowsWaveClearedAndTheLastCompletesAndSavesTheLevel()
	{
		StartHarmless();
		Play.Run("press Canvas/WaveScreen/WaveCall", "wait 9");
		foreach (var zombie in Mechanics.Zombie.ToList())
			zombie.GetComponent<ZombieAI>().ApplyDamage(30);
		Play.Run("wait 1.6");
		Assert.True(Play.Find("Canvas/WaveCleared").activeSelf);
		Play.Run("wait 2");
		Assert.False(Play.Find("Canvas/WaveCleared").activeSelf);
		Assert.False(Play.Find("Canvas/LevelComplete").activeSelf);

		// With GameEndCount at 1, the next kill ends the level.
		Mechanics.GameEndCount = 1;
		Play.Run("wait 33");
		Mechanics.Zombie[0].GetComponent<ZombieAI>().ApplyDamage(30);
		Play.Run("wait 1.6");
		Assert.True(Play.Find("Canvas/LevelComplete").activeSelf);
		// 1000 starting coins, plus 4 kills at 10 coins each, plus 500 for the level, gives 1540,
		// which the restart reads back from the save.
		Assert.Equal(1000 + 4 * 10 + 500, SaveData.Instance.Coins);
		Play.Start(freshSave: false);
		Assert.Equal("1540", Text("Canvas/Coins"));
	}
}
