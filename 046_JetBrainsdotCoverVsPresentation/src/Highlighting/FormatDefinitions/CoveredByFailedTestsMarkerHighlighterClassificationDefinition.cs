/*
 * Registers with the Visual Studio editor, through MEF exports, a user-visible format and a
 * matching classification type for the marker variant of code covered by failed tests.
 */
using System.ComponentModel.Composition;
using JetBrains.Annotations;
using Microsoft.VisualStudio.Text.Classification;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.FormatDefinitions
{
  [ClassificationType(ClassificationTypeNames = "dotCover Code Marker (Covered by Failed Tests)")]
  [Microsoft.VisualStudio.Utilities.Order(After = "MelbeTra Highlight Priority", Before = "MelbeTra Top Priority")]
  [Export(typeof (EditorFormatDefinition))]
  [Microsoft.VisualStudio.Utilities.Name("dotCover Code Marker (Covered by Failed Tests)")]
  [Microsoft.VisualStudio.Utilities.DisplayName("dotCover Code Marker (Covered by Failed Tests)")]
  [UserVisible(true)]
  [UsedImplicitly]
  internal class CoveredByFailedTestsMarkerHighlighterClassificationDefinition : HighlighterClassificationDefinitionBase
  {
    private const string Name = "dotCover Code Marker (Covered by Failed Tests)";

    [Export]
    [Microsoft.VisualStudio.Utilities.Name("dotCover Code Marker (Covered by Failed Tests)")]
    [Microsoft.VisualStudio.Utilities.BaseDefinition("formal language")]
    [UsedImplicitly]
    internal ClassificationTypeDefinition ClassificationTypeDefinition;

    /// <summary>
    /// It differs from the code highlighter definition only in its name and in the color string
    /// passed to the base class.
    /// </summary>
    public CoveredByFailedTestsMarkerHighlighterClassificationDefinition()
      : base("#C34C66", "dotCover Code Marker (Covered by Failed Tests)")
    {
    }
  }
}
