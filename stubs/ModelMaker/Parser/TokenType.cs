// Stand-in for the host program's formula parser: kinds of node in a parse tree.
namespace Parser
{
    public enum TokenType
    {
        Expression, Operator, Symbol, Space, Operand, Error
    }
}
