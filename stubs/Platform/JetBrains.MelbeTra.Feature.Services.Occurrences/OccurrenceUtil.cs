// Stand-in for the product's helpers of occurrences: the declared element that an occurrence stands for.
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public static class OccurrenceUtil
  {
    /// <summary>The element of an occurrence of a declared element itself; null for any other occurrence.</summary>
    public static IDeclaredElement GetDeclaredElement(IOccurrence occurrence) => (occurrence as DeclaredElementOccurrence)?.DisplayElement;
  }
}
