/*
 * Describes a member parameter by its type descriptor plus optional array ranks. It is rendered as
 * the descriptor text followed by one bracket pair per rank.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TypeBrowser
{
  public class SelectionTypeMemberParameterData
  {
    [NotNull]
    public SelectionTypeElementDescriptor TypeElementDescriptor { get; }

    [CanBeNull]
    public int[] ArrayRanks { get; }

    public SelectionTypeMemberParameterData([NotNull] SelectionTypeElementDescriptor typeElementDescriptor, [CanBeNull] int[] arrayRanks)
    {
      TypeElementDescriptor = typeElementDescriptor;
      ArrayRanks = arrayRanks;
    }

    public override string ToString()
    {
      var typeString = TypeElementDescriptor.ToString();
      if (ArrayRanks == null) return typeString;
      // Each rank emits rank minus one commas, so ranks must be at least 1; ranks [1, 2] append
      // "[]" then "[,]".
      return typeString + StringUtil.Join(ArrayRanks.Select(ar => "[" + new string(',', ar - 1) + "]"), "");
    }
  }
}
