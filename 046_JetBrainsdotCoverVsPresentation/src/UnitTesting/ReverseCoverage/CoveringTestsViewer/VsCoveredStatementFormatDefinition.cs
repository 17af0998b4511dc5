/*
 * Exports a Visual Studio editor marker format under the Name constant, with a fixed background
 * colour. UserVisible makes it appear in the user's colour settings, and ZOrder 5 sets where it
 * stacks among other markers.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer
{
  [Export(typeof(EditorFormatDefinition))]
  [Name(Name)]
  [UserVisible(true)]
  internal class VsCoveredStatementFormatDefinition : MarkerFormatDefinition
  {
    public const string Name = "dotCover_CoveredStatementFormatDefinition"; 
    public VsCoveredStatementFormatDefinition()
    {
      DisplayName = "dotCover Reverse Coverage Statement Highlighting";
      BackgroundColor = Color.FromRgb(0x89, 0xb6, 0xe3);
      ZOrder = 5;
    }    
  }
}
