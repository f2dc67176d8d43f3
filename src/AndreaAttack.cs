/*
 * Each frame, while the fight variable is true and neither the vent-hit nor the attacking variable
 * is set, measures the distance from the NPC to the player and, within AttackDistance, sets the
 * attacking variable and runs the attack action list. The attacking variable stays true until
 * Reset clears it, so one approach triggers one attack.
 */
using AC;
using UnityEngine;

[RequireComponent(typeof(NPC))]
public class AndreaAttack : MonoBehaviour
{
    public float AttackDistance = 1f;
    public CallAL Attack;

    private NPC andrea;
    
    private GVar andreaFightActive;
    private GVar andreaHitByVent;
    private GVar andreaAttacking;

    private void Start()
    {
        andrea = GetComponent<NPC>();
        
        andreaFightActive = LocalVariables.GetVariable("AndreaFightActive");
        andreaHitByVent = LocalVariables.GetVariable("AndreaHitByVent");
        andreaAttacking = LocalVariables.GetVariable("AndreaAttacking");
    }

    public void Update()
    {
        // The three variables are looked up in Start, so they must exist among the scene's local
        // variables.
        if (!andreaFightActive.BooleanValue || andreaHitByVent.BooleanValue || andreaAttacking.BooleanValue)
        {
            return;
        }
        
        Vector3 positionA = andrea.transform.position;
        Vector3 positionB = KickStarter.player.transform.position;
        
        // Doubling both heights counts vertical separation twice, e.g. a y gap of 0.4 with no
        // horizontal gap measures 0.8.
        Vector3 compensatedA = positionA.WithY(positionA.y * 2f);
        Vector3 compensatedB = positionB.WithY(positionB.y * 2f);

        if (Vector3.Distance(compensatedA, compensatedB) <= AttackDistance)
        {
            andreaAttacking.BooleanValue = true;
            Attack.Call("Andrea attack");
        }
    }

    public void Reset()
    {
        andreaAttacking.BooleanValue = false;
    }
}
