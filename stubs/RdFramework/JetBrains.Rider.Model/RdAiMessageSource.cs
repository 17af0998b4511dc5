// Stand-in for the protocol model of the AI assistant (not in this repository): where an explanation's question comes
// from.
namespace JetBrains.Rider.Model
{
  public enum RdAiMessageSource
  {
    EXCEPTION,
    CODE
  }
}
