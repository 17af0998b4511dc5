// Stand-in for the product's kinds of occurrences.
namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public enum OccurrenceType
  {
    Occurrence,
    OccurrenceElement,
    DefinitionOccurrence,
    ReferenceOccurrence,
    Usage
  }
}
