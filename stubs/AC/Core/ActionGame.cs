// Stand-in for Adventure Creator's Action: the members the game added to it that use the game's own classes (AC stand-in; see README).
using System.Collections.Generic;

namespace AC
{
    public partial class Action
    {
        /** Game-added: whether the step waits for what it starts (may come from a parameter). */
        public BoolParameter willWait = new BoolParameter();

        partial void AssignGameValues(List<ActionParameter> parameters)
        {
            if (willWait != null) willWait.AssignValue(parameters);
        }
    }
}
