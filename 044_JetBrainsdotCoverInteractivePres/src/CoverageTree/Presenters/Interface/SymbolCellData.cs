using JetBrains.UI.Icons;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface
{
  /// <summary>
  /// The cell of a node in the symbol column: its kind, its text and annotation (which also name it in a saved path), its
  /// icon, and its coverage.
  /// </summary>
  public class SymbolCellData
  {
    public SymbolCellData(string kind, string text, string annotation, IconId icon, int coveragePercent, int coveredStatements, int totalStatements)
    {
      Kind = kind;
      Text = text;
      Annotation = annotation;
      Icon = icon;
      CoveragePercent = coveragePercent;
      CoveredStatements = coveredStatements;
      TotalStatements = totalStatements;
    }

    public string Kind { get; }
    public string Text { get; }
    public string Annotation { get; }
    public IconId Icon { get; }
    public int CoveragePercent { get; }
    public int CoveredStatements { get; }
    public int TotalStatements { get; }
  }
}
