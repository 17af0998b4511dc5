// Stand-in for the host program's group (section) of a model.
using System.Collections.Generic;

namespace ModelMakerEngine
{
    public interface IGroupNode : INode
    {
        IList<INode> Children { get; }
        string FullyQualifiedName { get; }
        bool IsTopLevelNode { get; }
        bool IsInputsGroup { get; }
        bool IsHeaderGroup { get; }
        bool IsModelConstantsGroup { get; }
    }
}
