namespace Amy
{
    /// <summary>
    /// The chat service that AIWrapperFactory.SetAPIKey selects for every later wrapper.
    /// </summary>
    public enum LLMToUse
    {
        None, OpenAI, Anthropic
    }
}
