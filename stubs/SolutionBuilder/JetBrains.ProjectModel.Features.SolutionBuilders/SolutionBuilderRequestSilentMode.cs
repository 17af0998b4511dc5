// Stand-in for the platform's modes of a build request: whether its results may show a window.
namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public enum SolutionBuilderRequestSilentMode
  {
    NoSilent,
    HideOpenWindow,
    FullSilent,
    /// <summary>The mode that the settings give.</summary>
    UseDefaultValue
  }
}
