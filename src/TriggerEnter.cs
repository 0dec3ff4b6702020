/*
 * Kills each Enemy-tagged collider entering this trigger by zeroing its health, then applying one
 * damage.
 */
using UnityEngine;

public class TriggerEnter : MonoBehaviour
{
    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Enemy")
        {
            col.GetComponent<ZombieAI>().health = 0;
            col.GetComponent<ZombieAI>().ApplyDamage(1);
        }
    }
}
