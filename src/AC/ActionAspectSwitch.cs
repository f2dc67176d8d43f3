/*
 * Branches an action list by the current screen aspect ratio. Each Aspects member before
 * NumAspects is one output socket. Run does no work, and End picks the socket.
 */
using UnityEngine;
using AC;
using System.ComponentModel;

namespace AC
{

    [System.Serializable]
    public class ActionAspectSwitch : ActionCheckMultiple
    {
        /// <summary>
        /// Member order sets the socket index: 4:3 is socket 0 and "wider than 16:9" is socket 5.
        /// NumAspects gives the socket count of 6.
        /// </summary>
        private enum Aspects
        {
            [Description("4:3")] asp4by3,
            [Description("16:10")] asp16by10,
            [Description("16:9")] asp16by9,
            [Description("21:9")] asp21by9,
            [Description("Other narrower than 16:9")] aspNarrower16by9,
            [Description("Other wider than 16:9")] aspWider16by9,
            NumAspects
        }

        public ActionAspectSwitch()
        {
            isDisplayed = true;
            numSockets = (int)Aspects.NumAspects;
        }

        public override ActionCategory category { get { return ActionCategory.Camera; } }
        public override string title { get { return "Check Aspect Ratio"; } }
        public override string description { get { return "Branches all aspect ratios into separate outputs."; } }

        public override float Run()
        {
            return 0f;
        }

        public override ActionEnd End(System.Collections.Generic.List<Action> actions)
        {
            // The default is socket 4. The exact ratios are tested in order, then the wider test.
            // Example: a screen matching none of the exact ratios but wider than 16:9 goes to
            // socket 5. A narrower one keeps the default, socket 4.
            Aspects whichGroup = Aspects.aspNarrower16by9;
            if (AspectHelper.IsAspect(AspectHelper.Aspect4by3)) whichGroup = Aspects.asp4by3;
            else if (AspectHelper.IsAspect(AspectHelper.Aspect16by10)) whichGroup = Aspects.asp16by10;
            else if (AspectHelper.IsAspect(AspectHelper.Aspect16by9)) whichGroup = Aspects.asp16by9;
            else if (AspectHelper.IsAspect(AspectHelper.Aspect21by9)) whichGroup = Aspects.asp21by9;
            else if(CustomCamera2D.IsAspectWiderThan16by9()) whichGroup = Aspects.aspWider16by9;
            return ProcessResult((int)whichGroup, actions);
        }
    }

}
