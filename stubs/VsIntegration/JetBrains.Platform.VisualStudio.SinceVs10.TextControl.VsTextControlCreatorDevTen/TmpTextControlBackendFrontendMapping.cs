// Stand-in for the IDE integration's way from its text control to the text view of Visual Studio's editor that shows it.
using JetBrains.Application;
using JetBrains.Platform.VisualStudio.SinceVs10.IDE.TextControl;
using JetBrains.TextControl;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.Platform.VisualStudio.SinceVs10.TextControl.VsTextControlCreatorDevTen
{
  [ShellComponent]
  public class TmpTextControlBackendFrontendMapping
  {
    /// <summary>The view of the text control; null for a text control that Visual Studio doesn't show.</summary>
    public ITextView TmpTryTransitionBackToFront(ITextControl textControl) => (textControl as VsTextControlDevTen)?.VsTextView;
  }
}
