namespace Amy
{
    /// <summary>
    /// One turn's outcome for the window: the text to show, and whether it tells of a failure
    /// rather than being the assistant's answer.
    /// </summary>
    internal sealed class TurnResult
    {
        private readonly string text;
        private readonly bool isError;

        internal TurnResult(string text, bool isError)
        {
            this.text = text;
            this.isError = isError;
        }

        internal string GetText()
        {
            return text;
        }

        internal bool IsError()
        {
            return isError;
        }
    }
}
