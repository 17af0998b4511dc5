// Stand-in for the speech service's kinds of recognition result.
namespace Microsoft.CognitiveServices.Speech
{
    public enum ResultReason
    {
        NoMatch, RecognizedSpeech
    }
}
