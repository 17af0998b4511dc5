// Stand-in for the product's choice of how the container of an occurrence is shown.
namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public enum ContainerDisplayStyle
  {
    Default,
    PathShortWithPathInTooltip
  }
}
