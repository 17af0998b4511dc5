/*
 * Carries the lifetime, document and window frame used to create a WPF text control, and passes
 * all three unchanged to the generic base parameters.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.TextControl;

namespace JetBrains.Standalone.TextControl.TextControl
{
  public class CreateSyntaxEditorTextControlParams : CreateTextControlParams<IWpfTextControl>
  {
    public CreateSyntaxEditorTextControlParams(OuterLifetime lifetime, [NotNull] IDocument document, [NotNull] WindowFrame frame)
      : base(lifetime, document, frame)
    {
    }
  }
}
