// Stand-in for the speech service's settings (subscription key and region).
namespace Microsoft.CognitiveServices.Speech
{
    public class SpeechConfig
    {
        public static SpeechConfig FromSubscription(string subscriptionKey, string region)
        {
            return new SpeechConfig();
        }
    }
}
