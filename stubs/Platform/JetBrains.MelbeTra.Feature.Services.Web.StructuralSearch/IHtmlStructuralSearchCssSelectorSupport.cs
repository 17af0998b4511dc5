// Stand-in for the web structural search's parser of CSS selectors (an engine, not rebuilt): whether a selector parses.
namespace JetBrains.MelbeTra.Feature.Services.Web.StructuralSearch
{
  public interface IHtmlStructuralSearchCssSelectorSupport
  {
    bool Validate(string selector);
  }
}
