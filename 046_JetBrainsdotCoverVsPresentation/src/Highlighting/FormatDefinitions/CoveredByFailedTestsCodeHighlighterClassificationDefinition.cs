/*
 * Registers with the Visual Studio editor, through MEF exports, a user-visible format and a
 * matching classification type for code covered by failed tests.
 */
using System.ComponentModel.Composition;
using JetBrains.Annotations;
using Microsoft.VisualStudio.Text.Classification;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.FormatDefinitions
{
  [ClassificationType(ClassificationTypeNames = "dotCover Code Highlighter (Covered by Failed Tests)")]
  [Microsoft.VisualStudio.Utilities.Order(After = "MelbeTra Highlight Priority", Before = "MelbeTra Top Priority")]
  [Export(typeof (EditorFormatDefinition))]
  [Microsoft.VisualStudio.Utilities.Name("dotCover Code Highlighter (Covered by Failed Tests)")]
  [Microsoft.VisualStudio.Utilities.DisplayName("dotCover Code Highlighter (Covered by Failed Tests)")]
  [UserVisible(true)]
  [UsedImplicitly]
  internal class CoveredByFailedTestsCodeHighlighterClassificationDefinition : HighlighterClassificationDefinitionBase
  {
    private const string Name = "dotCover Code Highlighter (Covered by Failed Tests)";

    [Export]
    [Microsoft.VisualStudio.Utilities.Name("dotCover Code Highlighter (Covered by Failed Tests)")]
    [Microsoft.VisualStudio.Utilities.BaseDefinition("formal language")]
    [UsedImplicitly]
    internal ClassificationTypeDefinition ClassificationTypeDefinition;

    public CoveredByFailedTestsCodeHighlighterClassificationDefinition()
      : base("#FDB7BD", "dotCover Code Highlighter (Covered by Failed Tests)")
    {
    }
  }
}
