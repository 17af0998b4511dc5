// Stand-in for the host program's model (project): top-level groups holding groups and equation nodes, and reports.
using System.Collections.Generic;
using System.Linq;

namespace ModelMakerEngine
{
    public class Project : IProject
    {
        public Project(string description)
        {
            Description = description;
            UnallocatedGroup = new GroupNode { Name = "Unallocated" };
            TopLevelNodes.Add(UnallocatedGroup);
        }

        public string Description { get; }
        public IList<INode> TopLevelNodes { get; } = new List<INode>();
        public IEnumerable<IGroupNode> TopLevelGroups => TopLevelNodes.OfType<IGroupNode>();
        public IGroupNode UnallocatedGroup { get; }
        public IGroupNode InputsGroup => TopLevelGroups.FirstOrDefault(g => g.IsInputsGroup);
        public IList<IReport> Reports { get; } = new List<IReport>();
        public NodeFactory NodeFactory => NodeFactory.Instance;

        public IEnumerable<IEquationNode> EquationNodes()
        {
            return Groups(TopLevelGroups).SelectMany(g => g.Children.OfType<IEquationNode>());
        }

        static IEnumerable<IGroupNode> Groups(IEnumerable<IGroupNode> groups)
        {
            return groups.SelectMany(g => new[] { g }.Concat(Groups(g.Children.OfType<IGroupNode>())));
        }

        public IGroupNode GetGroupOfFullyQualifiedName(string name)
        {
            return Groups(TopLevelGroups).FirstOrDefault(g => g.FullyQualifiedName == name);
        }

        public IEquationNode FindEqnNodeByName(string name)
        {
            return EquationNodes().FirstOrDefault(n => n.Name == name);
        }

        public IEquationNode AddNewVariable()
        {
            var node = new EquationNode();
            node.MoveToGroup(UnallocatedGroup);
            return node;
        }

        public IEquationNode AddNewBalance()
        {
            var node = new StockNode();
            node.MoveToGroup(UnallocatedGroup);
            return node;
        }
    }
}
