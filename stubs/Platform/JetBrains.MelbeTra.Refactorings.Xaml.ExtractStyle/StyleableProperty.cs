// Stand-in for the refactoring engine's reference to a XAML node that the extract style works on (a property set on the
// element, or an existing style): its name, while its node stands in the code.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Refactorings.Xaml.ExtractStyle
{
  public class StyleableProperty
  {
    private readonly ITreeNodePointer<ITreeNode> myPointer;

    public StyleableProperty(string name, ITreeNodePointer<ITreeNode> pointer)
    {
      Name = name;
      myPointer = pointer;
    }

    public string Name { get; }

    public bool IsValid => myPointer.GetTreeNode() != null;

    public override string ToString() => Name;
  }
}
