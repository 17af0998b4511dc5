// Stand-in for the coverage engine's record of one member of the covered code: where it stands (assembly, namespace,
// type) and, for each of its statements, whether it was run.
using System.Linq;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class CoveredMember
  {
    public CoveredMember(string assembly, string @namespace, string type, string member, bool[] statements)
    {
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

    public int CoveredStatements => Statements.Count(covered => covered);
  }
}
