// Stand-in for the coverage engine's record of one member of the covered code: where it stands (assembly, namespace,
// type), for each of its statements whether it was run, the source file it is in (none where unknown), and whether it is
// an accessor of an auto-property.
using System.Linq;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class CoveredMember
  {
    public CoveredMember(string assembly, string @namespace, string type, string member, bool[] statements, string document = "",
      bool isAutoProperty = false)
    {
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

    public int CoveredStatements => Statements.Count(covered => covered);
  }
}
