// The namespace of the architecture graph's parts for MSBuild projects. The persistence providers import it; none of
// its types is called from the files of this part, so it is declared with none.
namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.MSBuild
{
}
