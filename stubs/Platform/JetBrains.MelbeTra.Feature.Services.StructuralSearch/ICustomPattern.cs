// Stand-in for the structural search engine's pattern that the user keeps, to highlight its matches.
namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch
{
  public interface ICustomPattern
  {
    IStructuralSearchPattern Pattern { get; }
  }
}
