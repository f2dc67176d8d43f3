using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace AC
{
    [System.Serializable]
    public class ActionCheckSprite : ActionCheckMultiple
    {
        public GameObject renderObj;
        protected GameObject runtimeObj;
        public List<Sprite> lSprites = new List<Sprite>();
        public int constantID = -1;
        public List<int> spritesParameterIDs = new List<int>();


        public ActionCheckSprite()
        {
            this.isDisplayed = true;
        }

        override public ActionCategory category { get { return ActionCategory.Object; } }
        override public string title { get { return "Check sprite"; } }
        override public string description { get { return "Checks if the sprite renderer is displaying a particular sprite."; } }

        /// <summary>
        /// Assigns any values that may have been set in during play.
        /// </summary>
        /// <param name="parameters">A list of Parameters that may include assigned values for this action.</param>
        override public void AssignValues(System.Collections.Generic.List<ActionParameter> parameters)
        {
            runtimeObj = AssignGameObject(parameters, -1, constantID, renderObj);
            for(int i =0;i< spritesParameterIDs.Count;i++)
                lSprites[i] = AssignObject<Sprite>(parameters,spritesParameterIDs[i], lSprites[i]);

            base.AssignValues(parameters);
        }

        override public float Run()
        {
            return 0f;
        }

        /// <summary>
        /// Ends the Action, and determines the choice output after processing.
        /// </summary>
        /// <param name="actions">The actions array, associated with the cutscene/action list, that the action is part of. Used if the fallback action is 'Run next Action'.</param>
        /// <returns>The output choice.</returns>
        override public ActionEnd End(List<Action> actions)
        {
            SpriteRenderer sprRend = runtimeObj.GetComponentInChildren<SpriteRenderer>();

            int result = 1;

            if(lSprites.Any(sprite => sprRend.sprite == sprite))
            {
                result = 0;
            }

            return base.ProcessResult(result, actions);
        }

    }

}
