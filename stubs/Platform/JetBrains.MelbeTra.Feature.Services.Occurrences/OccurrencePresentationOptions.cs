// Stand-in for the product's options of how an occurrence is shown in a result browser.
namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public class OccurrencePresentationOptions
  {
  }
}
