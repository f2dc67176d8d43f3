/*
 * Generic base holding a parameter name and a value for behaviours that write animator parameters.
 */
using UnityEngine;

public abstract class SetAnimatorParameter<T> : StateMachineBehaviour
{
    public string ParameterName;
    public T Value;
}
