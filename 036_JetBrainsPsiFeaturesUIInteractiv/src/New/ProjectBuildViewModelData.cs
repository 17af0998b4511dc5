using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  /// <summary>
  /// How a project shows in the build results: its icon, the icon whose colour stands for it in the progress bar, its text
  /// style, the filter group it falls in and whether it has changes; one immutable value.
  /// </summary>
  public class ProjectBuildViewModelData
  {
    public ProjectBuildViewModelData(BuildIcon icon, TextStyle textStyle, BuildIcon iconForColor, ProjectNodeFilterState filterState, bool dirty)
    {
      Icon = icon;
      TextStyle = textStyle;
      IconForColor = iconForColor;
      FilterState = filterState;
      Dirty = dirty;
    }

    public BuildIcon Icon { get; }

    public TextStyle TextStyle { get; }

    public BuildIcon IconForColor { get; }

    public ProjectNodeFilterState FilterState { get; }

    public bool Dirty { get; }
  }
}
