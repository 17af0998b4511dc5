// Stand-in for the host program's formula parser. A formula is operands (a [name], a number, or a
// function call) joined by + - * / ^. The tree is an Expression whose children are the first
// operand, spaces, and one Operator node per operator: the sign, the space after it, its operand.
// A formula that breaks these rules gives one Error node holding the whole text.
using System.Text.RegularExpressions;

namespace Parser
{
    public static class ParserCached
    {
        const string Signs = "+-*/^";
        static readonly Regex operand = new Regex(@"^([+-]?(\[[^\[\]]+\]|\d+(\.\d+)?%?|[A-Za-z][A-Za-z0-9.]*\(.*\)))$", RegexOptions.Singleline);

        public static ParseNode ParserTreeFor(string formula)
        {
            var root = new ParseNode(TokenType.Expression, formula);
            var target = root;
            bool expectOperand = true;
            int i = 0;
            while (i < formula.Length)
            {
                int start = i;
                if (char.IsWhiteSpace(formula[i]))
                {
                    while (i < formula.Length && char.IsWhiteSpace(formula[i])) i++;
                    target.Nodes.Add(new ParseNode(TokenType.Space, formula.Substring(start, i - start)));
                    continue;
                }
                if (!expectOperand && Signs.IndexOf(formula[i]) >= 0)
                {
                    target = new ParseNode(TokenType.Operator, string.Empty);
                    root.Nodes.Add(target);
                    target.Nodes.Add(new ParseNode(TokenType.Symbol, formula[i++].ToString()));
                    if (i == formula.Length || !char.IsWhiteSpace(formula[i]))
                        target.Nodes.Add(new ParseNode(TokenType.Space, string.Empty));
                    expectOperand = true;
                    continue;
                }
                int depth = 0;
                do
                {
                    if ("([{".IndexOf(formula[i]) >= 0) depth++;
                    else if (")]}".IndexOf(formula[i]) >= 0) depth--;
                    i++;
                } while (i < formula.Length && depth >= 0 && (depth > 0 || (!char.IsWhiteSpace(formula[i]) && Signs.IndexOf(formula[i]) < 0)));
                var text = formula.Substring(start, i - start);
                if (!expectOperand || depth != 0 || !operand.IsMatch(text))
                    return new ParseNode(TokenType.Error, formula);
                target.Nodes.Add(new ParseNode(TokenType.Operand, text));
                target = root;
                expectOperand = false;
            }
            return expectOperand ? new ParseNode(TokenType.Error, formula) : root;
        }
    }
}
