// Stand-in for Anthropic.SDK's completion request.
namespace Anthropic.SDK.Completions
{
    public class SamplingParameters
    {
        public string Prompt { get; set; }
        public int MaxTokensToSample { get; set; }
        public decimal Temperature { get; set; }
        public string[] StopSequences { get; set; }
        public bool Stream { get; set; }
        public string Model { get; set; }
    }
}
