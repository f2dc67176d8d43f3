/*
 * Tracks a configurable wait within an action through three states. Start moves to Finished,
 * Complete moves to After, and Reset returns to Before. JustFinished is true only between Start
 * and Complete. PlayedWait is true once Start has run, or whenever the time is zero or less.
 */
using UnityEngine;

namespace AC
{
    [System.Serializable]
    public class WaitInAction
    {

        [SerializeField] private FloatParameter TimeObject = new FloatParameter();

        private WaitState state;

        public float Time => TimeObject.Value;
        /// <summary>
        /// A zero or negative time counts as played even before Start.
        /// </summary>
        public bool PlayedWait => Time <= 0f || state != WaitState.Before;
        public bool JustFinished => state == WaitState.Finished;

        public WaitInAction(float defaultTime = 0.0f)
        {
            TimeObject.Value = defaultTime;
        }

        public void AssignValue(System.Collections.Generic.List<ActionParameter> parameters)
        {
            // Lets the time be supplied by an action parameter.
            TimeObject.AssignValue(parameters);
        }

        public void Start()
        {
            // Moves straight to Finished, so JustFinished is true from this call until Complete.
            state = WaitState.Finished;
        }

        public void Complete()
        {
            state = WaitState.After;
        }

        public void Reset()
        {
            // Back to Before; PlayedWait is false again if the time is positive.
            state = WaitState.Before;
        }

        private enum WaitState
        {
            Before,
            Finished,
            After
        }
    }
}
