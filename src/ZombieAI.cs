/*
 * Controls one pooled enemy that runs toward a target, polls its distance in the CheckDistance
 * coroutine, and stops to attack once within Range. The stop flag keeps that coroutine looping,
 * and cr records that one is running, so FollowTarget does not start a second. Damage through
 * ApplyDamage leads to Dead once, which drops the enemy from the GameMechanics zombie list and
 * untags it. Destroy pays the loot and returns the object to the WD pool. Start and OnSpawned set
 * up the same state, and OnDespawned restores full health for reuse.
 */
using HWRWeaponSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.AI;
using Object = System.Object;

public class ZombieAI : MonoBehaviour
{
    [Header("AI Movement")]
    public GameObject MainObjective;
    public GameObject Victory_Target;
	[Header("Player")]
	public GameObject Blood;

    [Header("Enemy Data")]
    public float health = 10f;
    /// <summary>
    /// Health captured in Start, so OnDespawned can restore a pooled enemy to its starting value.
    /// </summary>
    private float TotalHealth;
    public float damage = 10f;
    public float speed = 10f;
    public int loot = 10;
    public NavMeshAgent agent;
    private bool stop = true;
    public GameObject currentTarget;
    private float current_distance;
    public int current_index;
    /// <summary>
    /// Compared with a squared distance, so Range 4 means within 2 units.
    /// </summary>
    public int Range;
    public Animator anim;
    private bool isDead;
    [SerializeField]
    private bool cr;
    public bool isAttackGate;

    private GameObject TmpTarget;
    public void Start()
    {
        isDead = false;
        stop = true;
        cr = false;
        gameObject.tag = "Enemy";
        GetComponent<BoxCollider>().enabled = true;
        TotalHealth = health;
        MainObjective = GameMechanics.Instance.MainObjective.gameObject;
        Victory_Target = GameMechanics.Instance.Victory_target;
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        agent.speed = speed;
        GameMechanics.Instance.SetZombie(gameObject);
        // Blood is the last child, the same child OnMouseUp toggles as the selection marker.
        Blood = transform.GetChild(transform.childCount - 1).gameObject;
    }
    public void OnSpawned()
    {
        isDead = false;
        stop = true;
        cr = false;

        gameObject.tag = "Enemy";
        GetComponent<BoxCollider>().enabled = true;
        MainObjective = GameMechanics.Instance.MainObjective.gameObject;
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        agent.speed = speed;
        GameMechanics.Instance.SetZombie(gameObject);
        Blood = transform.GetChild(transform.childCount - 1).gameObject;
        // Recording the current target here means CheckDistance re-paths only once the target
        // changes after spawning.
        TmpTarget = currentTarget;
        GameMechanics.Instance.UpdateZombieTarget(this);
    }

    /// <summary>
    /// Moves the selection marker to this enemy and makes it the current player's AILook target,
    /// which SoldierAI turns toward; a current player must already be selected.
    /// </summary>
    private void OnMouseUp() {

        if (GameMechanics.Instance.current_Enemy != null)
        {
            GameMechanics.Instance.current_Enemy.transform.GetChild(GameMechanics.Instance.current_Enemy.transform.childCount-1).gameObject.SetActive(false);
        }
        GameMechanics.Instance.current_Player.GetComponentInChildren<AILook>().target = gameObject;


        gameObject.transform.GetChild(transform.childCount - 1).gameObject.SetActive(true);
        GameMechanics.Instance.current_Enemy = gameObject;
    }

    private void MoveToWaypoint()
    {
        // A random x offset within plus or minus the objective's x scale spreads enemies across
        // its width. For example, scale 3 lands at most 3 units to either side.
        agent.SetDestination(new Vector3(MainObjective.transform.position.x + UnityEngine.Random.Range(-MainObjective.transform.localScale.x, MainObjective.transform.localScale.x),MainObjective.transform.position.y,MainObjective.transform.position.z));
        currentTarget = MainObjective;
        stop = true;
        anim.Play("Run");
        StartCoroutine(CheckDistance(2));
    }

    public void FollowTarget(Transform Target)
    {
        if (!isDead)
        {
            if (Target != currentTarget)
            {
                currentTarget = Target.gameObject;
                agent.SetDestination(Target.position);
                stop = true;
                anim.Play("Run");
            }

            // Starts polling only if no CheckDistance coroutine is running.
            if (!cr)
            {
				print("ACHU!");
	            StartCoroutine(CheckDistance(1));
            }
            
        }



    }

    public void VictoryTarget()
    {
		currentTarget = Victory_Target;
    }

    /// <summary>
    /// Damages only a target carrying MainObjective or Barrier; any other target takes nothing.
    /// </summary>
    public void HitEnemy() {
        if (currentTarget != null)
        {
            if (currentTarget.GetComponent<MainObjective>() != null)
            {
                currentTarget.GetComponent<MainObjective>().GetDamage(damage);
            }
            else if (currentTarget.GetComponent<Barrier>() != null)
            {
                currentTarget.GetComponent<Barrier>().GetDamage(damage);
            }
        }
        
    }

    public void FootL()
    {
        
    }

    public void FootR()
    {
        
    }

    private void Dead()
    {
        GetComponent<BoxCollider>().enabled = false;
        anim.Play("Dead");
        // current_index must be this enemy's slot in GameMechanics.Instance.Zombie for RemoveAt to
        // remove it; UpdateZombieIndex follows at once.
        GameMechanics.Instance.Zombie.RemoveAt(current_index);
        GameMechanics.Instance.UpdateZombieIndex();
        // Untagging stops TriggerEnter and other Enemy tag checks from treating the corpse as
        // live.
        gameObject.tag = "Untagged";
        agent.Stop();
    }

    public void OnDespawned() {
        isDead = false;
        health = TotalHealth;
    }

    public void Destroy()
    {

        SaveData.Instance.Coins += loot;
        GameMechanics.Instance.Coins = SaveData.Instance.Coins;
        GameMechanics.Instance.Coin.text = "" + SaveData.Instance.Coins;
        GameMechanics.Instance.CheckGameCompletion();
        // Returns the object to the WD pool rather than destroying it, so OnDespawned and
        // OnSpawned reset its state for reuse.
        PoolManager.Pools["WD"].Despawn(gameObject.transform);
    }

    public void ApplyDamage(int damage_value)
	{
		health -= damage_value;
        // isDead makes Dead run once even if more hits arrive; clearing stop ends the
        // CheckDistance loop.
        if (health <= 0 && !isDead)
        {
            stop = false;
            isDead = true;
            Dead();
        }
    }

    private IEnumerator HideBlood(float time)
    {
		yield return new WaitForSeconds(time);
		Blood.SetActive(false);
    }

    private IEnumerator CheckDistance(float time)
    {
        cr = true;
        while (stop)
        {
            yield return new WaitForSeconds(time);
            if (currentTarget != null)
            {
                // Re-paths only when the target has changed, first unstopping the agent that an
                // earlier arrival stopped.
                if (TmpTarget != currentTarget)
                {
                    agent.isStopped = false;
                    TmpTarget = currentTarget;
                    agent.SetDestination(currentTarget.transform.position);
                }
                current_distance = Vector3.SqrMagnitude(transform.position - currentTarget.transform.position);
                if (current_distance <= Range && !isDead)
                {
                    // Only a target named exactly Gate sets isAttackGate.
                    if (currentTarget.name == "Gate")
                    {
                        isAttackGate = true;
                    }

                    // Ending the loop on arrival means a later FollowTarget must start polling
                    // again.
                    stop = false;

                    anim.Play("Attack");
                    transform.rotation = Quaternion.LookRotation(currentTarget.transform.position - transform.position);
                    agent.isStopped = true;

                }
            } else {

                // With no target, GameMechanics is asked to assign one, and the loop keeps
                // polling.
                GameMechanics.Instance.UpdateZombieTarget(this);
            }
        }
        cr = false;
    }
}
