// Stand-in for the product's presenter of declared elements' descriptions (the language engine's, not rebuilt), which a
// diagram's tooltips are handed.
namespace JetBrains.MelbeTra.Feature.Services.Descriptions
{
  public interface IDeclaredElementDescriptionPresenter
  {
  }
}
