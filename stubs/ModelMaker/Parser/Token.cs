// Stand-in for the host program's formula parser: the text and kind of a parse-tree node.
namespace Parser
{
    public class Token
    {
        public Token(TokenType type, string text)
        {
            Type = type;
            Text = text;
        }

        public TokenType Type { get; }
        public string Text { get; }
    }
}
