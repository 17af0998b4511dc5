// Stand-in for the host program's balance (stock) node.
namespace ModelMakerEngine
{
    public class StockNode : EquationNode, IStockNode
    {
        public override bool IsBalance => true;
    }
}
