/*
 * Type element given by a parsed name and generic arity, whose parents are also parsed elements.
 * GetCLRName walks the parent chain from the outermost type inward to build a CLR-style nested
 * name.
 */
using JetBrains.Annotations;
using JetBrains.Application.ComponentModel;
using System.Text;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TypeBrowser
{
  [RdType]
  public class SelectionTypeElementParsedData : SelectionTypeElementData
  {
    [CanBeNull]
    public string Name { get; }

    public int? TypeParametersCount { get; }

    public SelectionTypeElementParsedData([NotNull] string name, int? typeParametersCount, [CanBeNull] SelectionTypeElementParsedData parentType)
      : base(parentType)
    {
      Name = name;
      TypeParametersCount = typeParametersCount;
    }

    /// <summary>
    /// The constructor only accepts a parsed parent, so this cast always holds.
    /// </summary>
    public new SelectionTypeElementParsedData ParentType => (SelectionTypeElementParsedData) base.ParentType;

    public string GetCLRName()
    {
      var sb = new StringBuilder();
      AppendCLRName(sb);
      return sb.ToString();
    }

    private void AppendCLRName(StringBuilder sb)
    {
      if (ParentType != null)
      {
        // Parents are written first and joined with '+', so Inner with two type parameters under
        // Outer gives Outer+Inner`2.
        ParentType.AppendCLRName(sb);
        sb.Append('+');
      }

      sb.Append(Name);

      // A null or zero count compares false here, so no arity suffix is written.
      if (TypeParametersCount > 0)
        sb.Append('`').Append(TypeParametersCount);
    }

    public override string ToString()
    {
      return GetCLRName();
    }
  }
}
