using OpenAI_API.Chat;

namespace Amy
{
    /// <summary>
    /// What the wrappers ask of a conversation and of a reply that the OpenAI_API library doesn't
    /// hold.
    /// </summary>
    internal static class ConversationExtensions
    {
        /// <summary>
        /// Keeps the first lineNumber messages, counting the system prompt, and drops the rest.
        /// </summary>
        internal static void RollBackToLineNumber(this Conversation conversation, int lineNumber)
        {
            conversation.RemoveMessagesBetween(lineNumber, conversation.Messages.Count);
        }

        /// <summary>
        /// Drops the messages from position firstMessage up to, not including, secondMessage.
        /// </summary>
        internal static void RemoveMessagesBetween(this Conversation conversation, int firstMessage, int secondMessage)
        {
            for (int i = secondMessage - 1; i >= firstMessage; i--)
                conversation.Messages.RemoveAt(i);
        }

        extension(ChatMessage message)
        {
            /// <summary>
            /// The function that a reply asks to call. The library's messages keep no function
            /// call, and no request names functions, so there is none.
            /// </summary>
            internal object FunctionCall => null;
        }
    }
}
