// Stand-in for the product's choice of how the place of an occurrence is shown.
namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public enum GlobalLocationStyle
  {
    Default,
    PathRelativeToSolutionWithModuleNameInTooltip
  }
}
