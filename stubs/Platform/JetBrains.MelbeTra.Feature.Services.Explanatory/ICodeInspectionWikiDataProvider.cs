// Stand-in for the product's provider of the help pages of inspections, by their severity ids.
namespace JetBrains.MelbeTra.Feature.Services.Explanatory
{
  public interface ICodeInspectionWikiDataProvider
  {
    bool TryGetValue(string severityId, out string url);
  }
}
