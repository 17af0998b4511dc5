// Stand-in for the host program's model node: a named item that sits in a group.
namespace ModelMakerEngine
{
    public interface INode
    {
        string Name { get; set; }
        IGroupNode Group { get; }
        void MoveToGroup(IGroupNode group);
    }
}
