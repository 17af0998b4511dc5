// Stand-in for the host program's model (project).
using System.Collections.Generic;

namespace ModelMakerEngine
{
    public interface IProject
    {
        string Description { get; }
        IList<INode> TopLevelNodes { get; }
        IEnumerable<IGroupNode> TopLevelGroups { get; }
        IGroupNode UnallocatedGroup { get; }
        IGroupNode InputsGroup { get; }
        IList<IReport> Reports { get; }
        NodeFactory NodeFactory { get; }
        IEnumerable<IEquationNode> EquationNodes();
        IGroupNode GetGroupOfFullyQualifiedName(string name);
        IEquationNode FindEqnNodeByName(string name);
        IEquationNode AddNewVariable();
        IEquationNode AddNewBalance();
    }
}
