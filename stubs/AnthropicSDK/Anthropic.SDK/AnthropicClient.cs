// Stand-in for Anthropic.SDK's client: holds the key and the completions endpoint.
using Anthropic.SDK.Completions;

namespace Anthropic.SDK
{
    public class AnthropicClient
    {
        public AnthropicClient(string apiKey)
        {
            ApiKey = apiKey;
        }

        public string ApiKey { get; }
        public CompletionsEndpoint Completions { get; } = new CompletionsEndpoint();
    }
}
