/*
 * Mutable carrier for a backend exception's message, text, separate TextWithSensitive text and
 * stack trace, all stored exactly as given.
 */
namespace JetBrains.Platform.VisualStudio.Protocol.Env {
  public class BackendExceptionPayload {
    public string Message;
    public string Text;
    public string TextWithSensitive;
    public string StackTrace;

    public BackendExceptionPayload (string message, string text, string textWithSensitive, string stackTrace) {
      Message = message;
      Text = text;
      TextWithSensitive = textWithSensitive;
      StackTrace = stackTrace;
    }
  }
}
