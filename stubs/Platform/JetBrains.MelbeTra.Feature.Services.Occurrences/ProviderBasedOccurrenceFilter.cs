// Stand-in for the product's filter of a search's occurrences by the providers of their kinds; a consumer made without
// one keeps every occurrence.
namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public class ProviderBasedOccurrenceFilter
  {
  }
}
