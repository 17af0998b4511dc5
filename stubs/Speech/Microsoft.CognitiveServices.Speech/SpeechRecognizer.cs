// Stand-in for the speech service's recogniser: starts and stops listening; with no microphone or
// service here it never raises Recognizing or Recognized.
using System;
using System.Threading.Tasks;

namespace Microsoft.CognitiveServices.Speech
{
    public class SpeechRecognizer
    {
        public SpeechRecognizer(SpeechConfig config)
        {
        }

        public event EventHandler<SpeechRecognitionEventArgs> Recognizing;
        public event EventHandler<SpeechRecognitionEventArgs> Recognized;

        public Task StartContinuousRecognitionAsync()
        {
            return Task.FromResult(0);
        }

        public Task StopContinuousRecognitionAsync()
        {
            return Task.FromResult(0);
        }

        // The stand-in holds no audio or native handle to release.
        public void Dispose()
        {
        }
    }
}
