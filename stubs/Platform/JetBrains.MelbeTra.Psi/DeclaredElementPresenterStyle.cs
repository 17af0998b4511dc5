// Stand-in for the product's style of an element's presentation: the form of its name and of its kind.
namespace JetBrains.MelbeTra.Psi
{
  public class DeclaredElementPresenterStyle
  {
    public DeclaredElementPresenterStyle(NameStyle nameStyle)
    {
      ShowName = nameStyle;
    }

    public NameStyle ShowName { get; }

    public EntityKindForm ShowEntityKind { get; set; }

    /// <summary>Whether the containing type's name stands before a member's name.</summary>
    public TypeContainerStyle ShowTypeContainer { get; set; }
  }
}
