// Stand-in for Anthropic.SDK's completions endpoint: the service can't be reached from here, so a request fails.
using System;
using System.Threading.Tasks;

namespace Anthropic.SDK.Completions
{
    public class CompletionsEndpoint
    {
        public Task<CompletionResponse> GetClaudeCompletionAsync(SamplingParameters parameters)
        {
            throw new NotSupportedException("No Anthropic service is reachable from this machine.");
        }
    }
}
