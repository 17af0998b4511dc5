// Stand-in for the platform's severity of a validator's message.
namespace JetBrains.Application.UI.Validation
{
  public enum ValidatorSeverity
  {
    Warning,
    Error,
    Critical
  }
}
