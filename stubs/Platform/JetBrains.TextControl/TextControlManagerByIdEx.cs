// Stand-in for the platform's finding of a text control of the manager by its running id.
using System.Linq;

namespace JetBrains.TextControl
{
  public static class TextControlManagerByIdEx
  {
    /// <summary>Null when no text control of the manager has the id.</summary>
    public static ITextControl TryGetTextControlById(this ITextControlManager manager, RunningTextControlId id) =>
      manager.TextControls.FirstOrDefault(textControl => textControl.Id.Equals(id));
  }
}
