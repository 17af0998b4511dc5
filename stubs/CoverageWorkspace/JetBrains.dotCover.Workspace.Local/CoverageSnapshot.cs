// Stand-in for the coverage engine's snapshot: the members of the covered code with the statements that were run. Its
// file holds a header line, then a line a member: assembly, namespace, type, member, its statements ('1' run, '0'
// not), its source file and, for an auto-property's accessor, "auto", then the statements' ranges in the source file
// ("start-end", comma-separated) and the tests that covered it ("session|test id", semicolon-separated); tab-separated,
// the last four where there are any.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.dotCover.Workspace.Contract.CoverageTreeReverseCoverage;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.Profiler.Snapshot.Interface;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class CoverageSnapshot
  {
    private const string Header = "Coverage snapshot";
    private const int Version = 1;

    public CoverageSnapshot(IEnumerable<CoveredMember> members)
    {
      Members = members.ToList();
    }

    public IReadOnlyList<CoveredMember> Members { get; }

    public static CoverageSnapshot Read(string fileName)
    {
      var lines = File.ReadAllLines(fileName);
      var header = lines.FirstOrDefault()?.Split(' ');
      if (header == null || header.Length != 3 || header[0] + " " + header[1] != Header || !int.TryParse(header[2], out var version))
        throw new UnsupportedFormatException($"{fileName} is not a coverage snapshot");
      if (version != Version)
        throw new VersionMismatchException($"{fileName} is a coverage snapshot of version {version}");
      return new CoverageSnapshot(lines.Skip(1).Where(line => line.Length > 0).Select(line =>
      {
        var fields = line.Split('\t');
        if (fields.Length < 5 || fields.Length > 9)
          throw new UnsupportedFormatException($"{fileName} has a malformed line: {line}");
        return new CoveredMember(fields[0], fields[1], fields[2], fields[3], fields[4].Select(c => c == '1').ToArray(),
          fields.Length > 5 ? fields[5] : "", fields.Length > 6 && fields[6] == "auto", fields.Length > 7 && fields[7].Length > 0 ? ReadRanges(fields[7]) : null,
          fields.Length > 8 ? ReadTests(fields[8]) : null);
      }));
    }

    public void Write(string fileName)
    {
      File.WriteAllLines(fileName, new[] {Header + " " + Version}.Concat(Members.Select(member => string.Join("\t",
        member.Assembly, member.Namespace, member.Type, member.Member, new string(member.Statements.Select(run => run ? '1' : '0').ToArray()),
        member.Document, member.IsAutoProperty ? "auto" : "") +
        (member.StatementRanges == null && member.CoveringTests == null ? "" : "\t" + string.Join(",", (member.StatementRanges ?? new JetBrains.Util.TextRange[0]).Select(r => r.StartOffset + "-" + r.EndOffset))) +
        (member.CoveringTests == null ? "" : "\t" + string.Join(";", member.CoveringTests.Select(test => test.SessionId + "|" + test.UnitTestPersistentElementId.Id))))));
    }

    private static JetBrains.Util.TextRange[] ReadRanges(string text) =>
      text.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).Select(range => range.Split('-'))
        .Select(bounds => new JetBrains.Util.TextRange(int.Parse(bounds[0]), int.Parse(bounds[1]))).ToArray();

    private static CoveringTestId[] ReadTests(string text) =>
      text.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries).Select(test => test.Split(new[] {'|'}, 2))
        .Select(test => new CoveringTestId(new UnitTestPersistentElementId(test[1]), test[0])).ToArray();

    /// <summary>The members of all the snapshots, each once; a statement is run when it was in any of them, and the tests
    /// that covered it in any of them covered it (where they hold coverage by test).</summary>
    public static CoverageSnapshot Merge(IEnumerable<CoverageSnapshot> snapshots)
    {
      var merged = new List<CoveredMember>();
      foreach (var group in snapshots.SelectMany(snapshot => snapshot.Members)
                 .GroupBy(member => Tuple.Create(member.Assembly, member.Namespace, member.Type, member.Member)))
      {
        var statements = new bool[group.Max(member => member.Statements.Length)];
        foreach (var member in group)
          for (var i = 0; i < member.Statements.Length; i++)
            statements[i] |= member.Statements[i];
        merged.Add(new CoveredMember(group.Key.Item1, group.Key.Item2, group.Key.Item3, group.Key.Item4, statements,
          group.First().Document, group.First().IsAutoProperty, group.First().StatementRanges,
          group.Any(member => member.CoveringTests != null) ? group.SelectMany(member => member.CoveringTests ?? new CoveringTestId[0]).ToArray() : null));
      }
      return new CoverageSnapshot(merged);
    }
  }
}
