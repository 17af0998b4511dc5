// Stand-in for the IDE integration's text control shown in a text view of Visual Studio's editor: a text control of
// the document, with the view that shows it (which knows it as its text control).
using JetBrains.DocumentModel;
using JetBrains.TextControl;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.Platform.VisualStudio.SinceVs10.IDE.TextControl
{
  public class VsTextControlDevTen : TextControlImpl
  {
    public VsTextControlDevTen(RunningTextControls runningTextControls, ITextControlWindow window, IDocument document, IWpfTextView vsTextView)
      : base(runningTextControls, window, document)
    {
      VsTextView = vsTextView;
      if (vsTextView != null)
        JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension.TextControl.TextViewTextControlEx.JetTextControl(vsTextView).Value = this;
    }

    public IWpfTextView VsTextView { get; }
  }
}
