// Stand-in for the coverage workspace's explorer of a snapshot's functions.
using System.Collections.Generic;

namespace JetBrains.dotCover.Workspace.Contract.InternalToolkit.FunctionInfoExplorer
{
  public interface IFunctionInfoExplorerModel
  {
    string GetSnapshotPath();

    int GetTotalMethodsCount();

    /// <summary>The snapshot's assemblies, the first standing for the code of no known assembly.</summary>
    AssemblyData[] GetAssembliesData();

    ExtendedFunctionInfo GetExtendedFunctionInfo(FunctionInfo function);

    /// <summary>The functions of the assemblies (all for null), of the token (any for null), whose names match the
    /// filter (* any characters).</summary>
    IEnumerable<FunctionInfo> FilterFunctions(uint[] assemblyIndices, uint? token, string nameFilter);
  }
}
