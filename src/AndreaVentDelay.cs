/*
 * Keeps a vent running while the stunned character stays over it and either its minimum stun time
 * hasn't passed yet or the valve-turning variable is true.
 */
using AC;

public class AndreaVentDelay : VentDelay
{
    private GVar isKathyTurningValve;

    protected override void Awake()
    {
        base.Awake();
        
        isKathyTurningValve = LocalVariables.GetVariable("IsKathyTurningValve");
    }

    public override bool ShouldContinueVenting(Vent vent)
    {
        return StunnableCharacter.IsOverVent(vent) &&
               (!StunnableCharacter.HasReachedMinimumStunTime || isKathyTurningValve.BooleanValue);
    }
}
