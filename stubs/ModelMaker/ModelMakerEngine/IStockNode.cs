// Stand-in for the host program's balance (stock) node.
namespace ModelMakerEngine
{
    public interface IStockNode : IEquationNode
    {
    }
}
