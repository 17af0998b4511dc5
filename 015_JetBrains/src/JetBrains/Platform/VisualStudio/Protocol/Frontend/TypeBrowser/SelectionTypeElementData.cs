/*
 * Abstract base for a type element in a type browser selection, linking it to an optional
 * enclosing type so nested types form a parent chain.
 */
using System.Diagnostics;
using JetBrains.Annotations;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TypeBrowser
{
  [DebuggerDisplay("{ToString()}")]
  public abstract class SelectionTypeElementData
  {
    [CanBeNull]
    public SelectionTypeElementData ParentType { get; }

    protected SelectionTypeElementData([CanBeNull] SelectionTypeElementData parentType)
    {
      ParentType = parentType;
    }
  }
}
