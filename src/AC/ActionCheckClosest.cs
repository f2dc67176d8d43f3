using UnityEngine;
using System.Collections.Generic;

namespace AC
{
    [System.Serializable]
    public class ActionCheckClosest : ActionCheckMultiple
    {
        /** The 2D position to check the other objects against */
        public ConstantGameObject origin = new ConstantGameObject();
        /** The first object the check */
        public ConstantGameObject objectA = new ConstantGameObject();
        /** The second object to check */
        public ConstantGameObject objectB = new ConstantGameObject();

        public ActionCheckClosest()
        {
            this.isDisplayed = true;
        }

        override public ActionCategory category { get { return ActionCategory.Object; } }
        override public string title { get { return "Check closest"; } }
        override public string description { get { return "Checks if object A is closer to the origin than object B."; } }

        /// <summary>
        /// Ends the Action, and determines the choice output after processing.
        /// </summary>
        /// <param name="actions">The actions array, associated with the cutscene/action list, that the action is part of. Used if the fallback action is 'Run next Action'.</param>
        /// <returns>The output choice.</returns>
        override public ActionEnd End(List<Action> actions)
        {
            if (objectA.RuntimeObject == null) return ProcessResult(1, actions);
            if (objectB.RuntimeObject == null) return ProcessResult(0, actions);

            Vector3 originV = origin.RuntimeObject.transform.position;
            Vector3 aV = objectA.RuntimeObject.transform.position;
            Vector3 bV = objectB.RuntimeObject.transform.position;

            var distanceToA = (aV - originV).magnitude;
            var distanceToB = (bV - originV).magnitude;
            int result = distanceToA <= distanceToB ? 0 : 1;

            return base.ProcessResult(result, actions);
        }

        /// <summary>
        /// Assigns any values that may have been set in during play.
        /// </summary>
        /// <param name="parameters">A list of Parameters that may include assigned values for this action.</param>
        override public void AssignValues(System.Collections.Generic.List<ActionParameter> parameters)
        {
            origin.LoadRuntime(parameters, true);
            objectA.LoadRuntime(parameters, true);
            objectB.LoadRuntime(parameters, true);

            base.AssignValues(parameters);
        }
    }
}
