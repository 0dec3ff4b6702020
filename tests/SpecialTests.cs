/*
 * Tests for the paid pop-ups and the gate. Each pop-up is opened with GameMechanics.ShowHidePopUp
 * and bought by pressing it, which in the cases shown spends all 1000 starting coins. The tests
 * then check the barrels, the wall cutter, the gate's health or which target the zombies keep.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class SpecialTests
{
	static ZombieAI Zombie(int i) => Mechanics.Zombie[i].GetComponent<ZombieAI>();

	[Fact]
	public void PopUpOpensUsableOnlyWithAThousandCoinsAndClosesOnTheNextCall()
	{
		Play.Start();
		Play.Run("call GameMechanics ShowHidePopUp Canvas/HealthPopUp");
		Assert.True(Play.Find("Canvas/HealthPopUp").activeSelf);
		Assert.True(Play.Get<Button>("Canvas/HealthPopUp").interactable);
		Play.Run("call GameMechanics ShowHidePopUp Canvas/HealthPopUp");
		Assert.False(Play.Find("Canvas/HealthPopUp").activeSelf);
		// 999 coins is one short of the 1000 seen above, so the pop-up opens but cannot be
		// pressed.
		Mechanics.Coins = 999;
		Play.Run("call GameMechanics ShowHidePopUp Canvas/HealthPopUp");
		Assert.True(Play.Find("Canvas/HealthPopUp").activeSelf);
		Assert.Contains("HealthPopUp is not interactable", Play.Run("press Canvas/HealthPopUp"));
	}

	[Fact]
	public void ExplosiveBarrelsFallChargeAndKillTheZombiesInside()
	{
		Play.Start();
		Play.Run("press Canvas/WaveScreen/WaveCall", "wait 8.5", "call GameMechanics ShowHidePopUp Canvas/BarrelPopUp", "press Canvas/BarrelPopUp");
		Assert.Equal(("0", 0), (Text("Canvas/Coins"), SaveData.Instance.Coins));
		Play.Run("wait 1.5");
		Assert.Equal(0, Play.Find("Barrels/Barrel1").transform.position.y);
		Assert.Equal("Dead", Play.Get<Animator>("Zombie(Clone)").state);
		Assert.True(Mechanics.Zombie.All(z => z.position.z > 14));
	}

	[Fact]
	public void WallCutterSweepsThePathAndKillsTheZombiesItEnters()
	{
		Play.Start();
		Play.Run("press Canvas/WaveScreen/WaveCall", "wait 6.5", "call GameMechanics ShowHidePopUp Canvas/CutterPopUp", "press Canvas/CutterPopUp");
		Assert.Equal(("0", "Wall_Cutter"), (Text("Canvas/Coins"), Play.Get<Animator>("WallCutter").state));
		Play.Run("wait 2.1");
		// After 2.1 seconds the cutter has ended its sweep at (8, 0, 15).
		Assert.Equal("(8.00, 0.00, 15.00)", Play.Find("WallCutter").transform.position.ToString());
		Assert.Equal("Dead", Play.Get<Animator>("Zombie(Clone)").state);
	}

	[Fact]
	public void FullHealthRestoresTheGateAndItsTextAtOnce()
	{
		Play.Start();
		Play.Run("call Gate GetDamage 30");
		// 30 damage leaves 70 of the gate's 100, shown as 70%.
		Assert.Equal("70%", Text("Canvas/GateHealth"));
		Play.Run("call GameMechanics ShowHidePopUp Canvas/HealthPopUp", "press Canvas/HealthPopUp");
		Assert.Equal(100, Play.Get<MainObjective>("Gate").health);
		Assert.Equal("100%", Text("Canvas/GateHealth"));
		Assert.Equal("0", Text("Canvas/Coins"));
	}

	[Fact]
	public void ZombiesAtTheGateKeepItWhenABarrierComesAndTheOthersTurnToTheBarrier()
	{
		Play.Start();
		Play.Run("press Canvas/WaveScreen/WaveCall", "wait 9");
		// Up to 100 steps of 0.05 s let the first zombie begin on the gate; at that point its z
		// lies between 2.5 and 3.6.
		for (int i = 0; i < 100 && !Zombie(0).isAttackGate; i++)
			Play.Run("wait 0.05");
		Assert.InRange(Zombie(0).transform.position.z, 2.5f, 3.6f);
		Play.Run("click PlayerSpawns/SpawnC", "press Canvas/BuyBarrierMenu/Buttons/Barrier", "wait 0.1");
		// The zombie already attacking the gate keeps it, while the second zombie turns to the new
		// barrier, named 5.
		Assert.Equal("Gate", Zombie(0).currentTarget.name);
		Assert.Equal("5", Zombie(1).currentTarget.name);

		Play.Start();
		// With GateTrigger's collider disabled, the first zombie is not yet attacking after 11
		// seconds but is after 13, so the gate attack still begins without that trigger.
		Play.Get<BoxCollider>("GateTrigger").enabled = false;
		Play.Run("press Canvas/WaveScreen/WaveCall", "wait 11");
		Assert.False(Zombie(0).isAttackGate);
		Play.Run("wait 2");
		Assert.True(Zombie(0).isAttackGate);
	}
}
