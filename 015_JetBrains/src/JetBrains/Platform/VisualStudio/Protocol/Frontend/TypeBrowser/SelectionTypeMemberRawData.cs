/*
 * Member kept as an unparsed string, shown in braces by ToString so it can be told apart from
 * parsed members.
 */
using System.Diagnostics;
using JetBrains.Annotations;
using JetBrains.Application.ComponentModel;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TypeBrowser
{
  [RdType]
  [DebuggerDisplay("{ToString()}")]
  public class SelectionTypeMemberRawData : ISelectionTypeMemberData
  {
    [NotNull]
    public string Value { get; }

    public SelectionTypeMemberRawData([NotNull] string value)
    {
      Value = value;
    }

    public override string ToString()
    {
      return "{" + Value + "}";
    }
  }
}
