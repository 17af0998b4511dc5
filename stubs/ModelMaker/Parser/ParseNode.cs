// Stand-in for the host program's formula parser: a parse-tree node whose children, in order, give back its text.
using System.Collections.Generic;

namespace Parser
{
    public class ParseNode
    {
        public ParseNode(TokenType type, string text)
        {
            Token = new Token(type, text);
        }

        public Token Token { get; }
        public List<ParseNode> Nodes { get; } = new List<ParseNode>();
    }
}
