// Stand-in for the coverage workspace's details of a function of a snapshot: its name, indices, assembly, statements,
// complexity, where it is defined and its code's ranges, and the tests that cover it (what the snapshot doesn't know is
// null).
using System.Collections.Generic;

namespace JetBrains.dotCover.Workspace.Contract.InternalToolkit.FunctionInfoExplorer
{
  public sealed class ExtendedFunctionInfo
  {
    public string PresentableName { get; set; }
    public uint MetadataIndex { get; set; }
    public uint Token { get; set; }
    public string AssemblyName { get; set; }
    public string AssemblyMvid { get; set; }
    public int? TotalStatements { get; set; }
    public int? FilteredStatements { get; set; }
    public int? CoveredStatements { get; set; }
    public int? CyclomaticComplexity { get; set; }
    public IEnumerable<string> DefinedIn { get; set; } = new string[0];
    public IEnumerable<RangeData> Ranges { get; set; } = new RangeData[0];
    public int? FunctionIndex { get; set; }
    public IEnumerable<CoveringTestData> CoveredBy { get; set; } = new CoveringTestData[0];
  }
}
