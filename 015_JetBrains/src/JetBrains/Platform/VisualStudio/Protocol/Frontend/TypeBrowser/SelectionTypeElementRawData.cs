/*
 * Type element kept as an unparsed string with an optional raw parent. ToString wraps each value
 * in braces, outermost parent first.
 */
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application.ComponentModel;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TypeBrowser
{
  [RdType]
  public class SelectionTypeElementRawData : SelectionTypeElementData
  {
    [NotNull]
    public string Value { get; }

    public SelectionTypeElementRawData([NotNull] string value, [CanBeNull] SelectionTypeElementRawData parentType)
      : base(parentType)
    {
      Value = value;
    }

    [CanBeNull]
    public new SelectionTypeElementRawData ParentType => (SelectionTypeElementRawData) base.ParentType;

    public override string ToString()
    {
      var sb = new StringBuilder();
      // Appending the parent calls its ToString recursively, and a null parent adds nothing, so
      // parent A and value B give {A}{B}.
      sb.Append(ParentType);
      sb.Append('{').Append(Value).Append('}');
      return sb.ToString();
    }
  }
}
