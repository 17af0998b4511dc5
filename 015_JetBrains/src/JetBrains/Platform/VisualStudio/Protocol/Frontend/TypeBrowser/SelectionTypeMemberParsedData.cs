/*
 * Member given by a name, a generic arity and an optional parameter list. ToString renders it in a
 * signature-like form with placeholder type parameter names.
 */
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.ComponentModel;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TypeBrowser
{
  [RdType]
  [DebuggerDisplay("{ToString()}")]
  public class SelectionTypeMemberParsedData : ISelectionTypeMemberData
  {
    [NotNull]
    public string Name { get; }

    public int? TypeParametersCount { get; }

    [CanBeNull]
    public SelectionTypeMemberParameterData[] Parameters { get; }

    public SelectionTypeMemberParsedData([NotNull] string name, int? typeParametersCount, SelectionTypeMemberParameterData[] parameters)
    {
      Name = name;
      TypeParametersCount = typeParametersCount;
      Parameters = parameters;
    }

    public override string ToString()
    {
      string typeParametersString;
      string parametersString;

      // An unknown arity shows as <?> when the name is non-empty, a positive one as T1 through Tn,
      // and zero as nothing; arity 2 gives <T1,T2>.
      if (TypeParametersCount == null)
        typeParametersString = Name.IsNotEmpty() ? "<?>" : "";
      else if (TypeParametersCount > 0)
        typeParametersString = "<" + StringUtil.Join(Enumerable.Range(1, TypeParametersCount.Value).Select(i => "T" + i), ",") + ">";
      else
        typeParametersString = "";

      // A null parameter list prints no parentheses, while an empty array prints (), so Foo with
      // arity 2 and no parameters becomes Foo<T1,T2>().
      if (Parameters != null)
        parametersString = "(" + StringUtil.Join(Parameters.Select(arg => arg.ToString()), ",") + ")";
      else
        parametersString = "";

      return Name + typeParametersString + parametersString;
    }
  }
}
