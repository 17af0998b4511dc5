// Stand-in for the coverage engine's record of one member of the covered code: where it stands (assembly, namespace,
// type), for each of its statements whether it was run, the source file it is in (none where unknown), and whether it is
// an accessor of an auto-property, where each statement stands in the source file (where known), and the tests whose
// runs covered it (where the snapshot holds coverage by test).
using System.Linq;
using JetBrains.dotCover.Workspace.Contract.CoverageTreeReverseCoverage;
using JetBrains.Util;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class CoveredMember
  {
    public CoveredMember(string assembly, string @namespace, string type, string member, bool[] statements, string document = "",
      bool isAutoProperty = false, TextRange[] statementRanges = null, CoveringTestId[] coveringTests = null)
    {
      CoveringTests = coveringTests;
      StatementRanges = statementRanges;
      Document = document;
      IsAutoProperty = isAutoProperty;
      Assembly = assembly;
      Namespace = @namespace;
      Type = type;
      Member = member;
      Statements = statements;
    }

    public string Assembly { get; }
    public string Namespace { get; }
    public string Type { get; }
    public string Member { get; }
    public bool[] Statements { get; }
    public string Document { get; }
    public bool IsAutoProperty { get; }

    /// <summary>The range of each statement in the source file, in the order of the statements; null where unknown.</summary>
    public TextRange[] StatementRanges { get; }

    /// <summary>The tests whose runs covered the member, each with its session; null where the snapshot holds no coverage by
    /// test.</summary>
    public CoveringTestId[] CoveringTests { get; }

    public int CoveredStatements => Statements.Count(covered => covered);
  }
}
