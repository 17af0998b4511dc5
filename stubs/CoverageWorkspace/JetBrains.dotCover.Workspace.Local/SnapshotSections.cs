// Stand-in for the explorers of the sections of a snapshot of a workspace that runs in this process: its functions (its
// members; an assembly's metadata index is its place among the assemblies from 1, a function's token its place among
// its assembly's members from 1), its environment section (the snapshot file's facts) and no module statistics, which the
// snapshot does not keep.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.dotCover.Workspace.Contract.InternalToolkit.EnvironmentSectionExplorer;
using JetBrains.dotCover.Workspace.Contract.InternalToolkit.FunctionInfoExplorer;
using JetBrains.dotCover.Workspace.Contract.InternalToolkit.ModuleStatSectionExplorer;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class SnapshotSections : IFunctionInfoExplorerModel, IEnvironmentSectionExplorerModel, IModuleStatSectionExplorerModel
  {
    private readonly CoverageSnapshot mySnapshot;
    private readonly string myPath;
    private readonly List<string> myAssemblies;

    public SnapshotSections(CoverageSnapshot snapshot, string path)
    {
      mySnapshot = snapshot;
      myPath = path;
      myAssemblies = snapshot.Members.Select(member => member.Assembly).Distinct().ToList();
    }

    public string GetSnapshotPath() => myPath;

    public int GetTotalMethodsCount() => mySnapshot.Members.Count;

    public AssemblyData[] GetAssembliesData() =>
      new[] {new AssemblyData(0, "(no assembly)")}.Concat(myAssemblies.Select((name, i) => new AssemblyData((uint) i + 1, name))).ToArray();

    private IEnumerable<KeyValuePair<FunctionInfo, CoveredMember>> Functions() =>
      mySnapshot.Members.GroupBy(member => member.Assembly).SelectMany(assembly => assembly.Select((member, i) =>
        new KeyValuePair<FunctionInfo, CoveredMember>(new FunctionInfo((uint) myAssemblies.IndexOf(assembly.Key) + 1, (uint) i + 1,
          string.Join(".", new[] {member.Namespace, member.Type, member.Member}.Where(part => part.Length > 0))), member)));

    public IEnumerable<FunctionInfo> FilterFunctions(uint[] assemblyIndices, uint? token, string nameFilter)
    {
      var name = new Regex("^" + Regex.Escape(nameFilter ?? "*").Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
      return Functions().Select(pair => pair.Key).Where(function =>
        (assemblyIndices == null || assemblyIndices.Contains(function.MetadataIndex)) && (token == null || function.Token == token) &&
        name.IsMatch(function.PresentableName)).ToList();
    }

    public ExtendedFunctionInfo GetExtendedFunctionInfo(FunctionInfo function)
    {
      var pair = Functions().First(f => f.Key.MetadataIndex == function.MetadataIndex && f.Key.Token == function.Token);
      return new ExtendedFunctionInfo
      {
        PresentableName = pair.Key.PresentableName,
        MetadataIndex = pair.Key.MetadataIndex,
        Token = pair.Key.Token,
        AssemblyName = pair.Value.Assembly,
        TotalStatements = pair.Value.Statements.Length,
        FilteredStatements = 0,
        CoveredStatements = pair.Value.CoveredStatements,
        DefinedIn = pair.Value.Document.Length > 0 ? new[] {pair.Value.Document} : new string[0],
        FunctionIndex = mySnapshot.Members.ToList().IndexOf(pair.Value)
      };
    }

    public IEnumerable<EnvironmentSectionEntry> GetEntries() => new[]
    {
      new EnvironmentSectionEntry("Snapshot", myPath),
      new EnvironmentSectionEntry("Size", new FileInfo(myPath).Length + " bytes"),
      new EnvironmentSectionEntry("Members", mySnapshot.Members.Count.ToString())
    };

    public bool IsModuleStatSectionAvailable() => false;

    public IEnumerable<ModuleLoadInfo> GetModulesLoadInfo() => new ModuleLoadInfo[0];
  }
}
