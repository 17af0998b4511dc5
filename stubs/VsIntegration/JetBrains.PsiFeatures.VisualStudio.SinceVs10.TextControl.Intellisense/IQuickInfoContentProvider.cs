// Stand-in for the IDE integration's contract of a provider of the product's quick info content (a base layer, not
// rebuilt): the product shows its own quick info where one is registered.
namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.TextControl.Intellisense
{
  public interface IQuickInfoContentProvider
  {
  }
}
