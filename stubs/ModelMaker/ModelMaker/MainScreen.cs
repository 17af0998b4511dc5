// Stand-in for the host program's main screen: the commands that the assistant calls, acting on the project.
using System.Collections.Generic;
using System.Linq;
using ModelMakerEngine;

namespace ModelMaker
{
    public class MainScreen
    {
        public Dictionary<TimeAxis, ITimeNode> TimeAxes { get; private set; }
        public int PreviewsCreated { get; private set; }

        public List<IEquationNode> CmdChangeToBalance(List<INode> nodes)
        {
            return nodes.OfType<IEquationNode>().Select(n => Replace(n, new StockNode())).ToList();
        }

        public List<IEquationNode> CmdChangeToFlow(List<INode> nodes)
        {
            return nodes.OfType<IEquationNode>().Select(n => Replace(n, new EquationNode())).ToList();
        }

        static IEquationNode Replace(IEquationNode old, EquationNode created)
        {
            created.Name = old.Name;
            created.EquationLocal = old.EquationLocal;
            var group = old.Group;
            old.MoveToGroup(null);
            created.MoveToGroup(group);
            return created;
        }

        public void UpdateTime(IProject project, Dictionary<TimeAxis, ITimeNode> axes)
        {
            TimeAxes = axes;
        }

        public void CmdCreatePreview(bool show)
        {
            PreviewsCreated++;
        }
    }
}
