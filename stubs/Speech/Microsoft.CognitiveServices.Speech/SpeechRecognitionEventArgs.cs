// Stand-in for the speech service's recognition event.
using System;

namespace Microsoft.CognitiveServices.Speech
{
    public class SpeechRecognitionEventArgs : EventArgs
    {
        public SpeechRecognitionResult Result { get; }
    }
}
