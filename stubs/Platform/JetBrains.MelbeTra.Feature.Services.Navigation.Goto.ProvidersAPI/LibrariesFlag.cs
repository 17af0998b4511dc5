// Stand-in for the language engine's choice of where a go-to search looks (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI
{
  public enum LibrariesFlag
  {
    SolutionOnly,
    SolutionAndLibraries,
    Project,
    SOURCE_AND_REFERENCE_ASSEMBLIES
  }
}
