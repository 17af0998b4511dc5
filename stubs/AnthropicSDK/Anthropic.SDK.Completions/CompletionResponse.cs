// Stand-in for Anthropic.SDK's completion reply.
namespace Anthropic.SDK.Completions
{
    public class CompletionResponse
    {
        public string Completion { get; set; }
        public string StopReason { get; set; }
    }
}
