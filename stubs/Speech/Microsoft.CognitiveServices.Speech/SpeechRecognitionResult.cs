// Stand-in for the speech service's recognition result.
namespace Microsoft.CognitiveServices.Speech
{
    public class SpeechRecognitionResult
    {
        public ResultReason Reason { get; }
        public string Text { get; }
    }
}
