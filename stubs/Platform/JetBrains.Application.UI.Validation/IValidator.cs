// Stand-in for the platform's validator of a field of a WinForms dialog: it checks the field when updated, and the host
// shows its message while the field is not valid.
using JetBrains.UI.RichText;

namespace JetBrains.Application.UI.Validation
{
  public interface IValidator
  {
    ValidatorSeverity Severity { get; }

    RichText Message { get; }

    /// <summary>Whether the field passed the last check.</summary>
    bool IsValid { get; }

    /// <summary>Checks the field again.</summary>
    void Update();
  }
}
