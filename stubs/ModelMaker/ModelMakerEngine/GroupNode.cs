// Stand-in for the host program's group (section) of a model.
using System.Collections.Generic;

namespace ModelMakerEngine
{
    public class GroupNode : IGroupNode
    {
        public string Name { get; set; }
        public IGroupNode Group { get; private set; }
        public IList<INode> Children { get; } = new List<INode>();
        public string FullyQualifiedName => Group == null ? Name : Group.FullyQualifiedName + "." + Name;
        public bool IsTopLevelNode => Group == null;
        public bool IsInputsGroup { get; set; }
        public bool IsHeaderGroup { get; set; }
        public bool IsModelConstantsGroup { get; set; }

        public void MoveToGroup(IGroupNode group)
        {
            Group?.Children.Remove(this);
            Group = group;
            group?.Children.Add(this);
        }
    }
}
