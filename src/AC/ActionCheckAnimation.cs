/*
 * Branches on whether a character's Animator is in a named state on a given layer. Socket 0 is
 * used when it is. Socket 1 is used otherwise, or when no character resolves. AssignValues must
 * run first to fill runtimeAnimChar and the state name from parameters.
 */
using UnityEngine;

namespace AC
{

    [System.Serializable]
    public class ActionCheckAnimation : ActionCheckMultiple
    {
        public Char animChar;
        public Char runtimeAnimChar;

        public int parameterID;
        public int constantID = 0;

        public string animationName;
        public int animationLayer;

        public int stateParameterID;

        public override ActionCategory category
        {
            get
            {
                return ActionCategory.Character;
            }
        }
        public override string title
        {
            get
            {
                return "Check animation";
            }
        }
        public override string description
        {
            get
            {
                return "Checks if a character is playing a specific animation.";
            }
        }

        public override void AssignValues(System.Collections.Generic.List<ActionParameter> parameters)
        {
            // objectCanBeSelf lets the action's own object serve as the character.
            runtimeAnimChar = AssignComponent<Char>(parameters, parameterID, constantID, animChar, objectCanBeSelf: true);
            animationName = AssignString(parameters, stateParameterID, animationName);

            base.AssignValues(parameters);
        }

        public override ActionEnd End(System.Collections.Generic.List<Action> actions)
        {
            int result = 1;

            // Only the current state on animationLayer is tested, not the next state of a
            // transition in progress.
            if (runtimeAnimChar != null && runtimeAnimChar.GetAnimator().GetCurrentAnimatorStateInfo(animationLayer).IsName(animationName))
            {
                result = 0;
            }

            return ProcessResult(result, actions);
        }
    }

}
