// Stand-in for the IDE integration's envoy of a text control in Visual Studio's editor: the text view that shows it and
// the document of that view, with live properties kept on the view (one a type), which the host makes for each text
// control that Visual Studio opens and hands to the text control's components.
using JetBrains.DataFlow;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.Platform.VisualStudio.SinceVs10.TextControl
{
  public class VsTextControlDevTenEnvoy
  {
    public VsTextControlDevTenEnvoy(IWpfTextView vsTextView)
    {
      VsTextView = vsTextView;
    }

    public IWpfTextView VsTextView { get; }

    /// <summary>The document of the view: its text buffer.</summary>
    public ITextBuffer DocumentEnvoy => VsTextView.TextBuffer;

    /// <summary>The live property of the type kept on the view.</summary>
    public IProperty<T> GetOrCreateLiveProperty<T>() => GetOrCreateLiveProperty<T>(VsTextView);

    /// <summary>The live property of the type kept on a view, as the envoy of its text control keeps it.</summary>
    public static IProperty<T> GetOrCreateLiveProperty<T>(ITextView textView) => textView.GetOrCreateLiveProperty<T>();
  }
}
