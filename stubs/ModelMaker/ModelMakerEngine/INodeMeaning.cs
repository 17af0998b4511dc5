// Stand-in for the host program's standard description of a node.
namespace ModelMakerEngine
{
    public interface INodeMeaning
    {
        string FullName { get; }
    }
}
