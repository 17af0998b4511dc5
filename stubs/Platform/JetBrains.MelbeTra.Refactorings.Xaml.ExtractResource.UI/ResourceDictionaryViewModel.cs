// Stand-in for the refactoring engine's view model of a resource dictionary that a resource may go to: its name, the
// dictionaries under it (added as it is expanded), and whether it is the default one.
using System.Collections.Generic;
using System.Linq;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Refactorings.Xaml.ExtractResource.UI
{
  public class ResourceDictionaryViewModel
  {
    public ResourceDictionaryViewModel(string name, ITreeNodePointer<ITreeNode> target, bool isDefault)
    {
      Name = name;
      Target = new ResourceDictionaryTarget(target);
      IsDefault = isDefault;
    }

    public string Name { get; }

    public ResourceDictionaryTarget Target { get; }

    public bool IsDefault { get; }

    public List<ResourceDictionaryViewModel> Children { get; } = new List<ResourceDictionaryViewModel>();

    /// <summary>Whether its dictionary still stands in the code.</summary>
    public bool IsValid() => Target.Element != null;

    /// <summary>Takes out the dictionaries under it that no longer stand in the code.</summary>
    public void RemoveInvalid()
    {
      Children.RemoveAll(child => !child.IsValid());
      foreach (var child in Children.ToList())
        child.RemoveInvalid();
    }

    /// <summary>The engine lists a dictionary's children as it is expanded; here they are given when it is made.</summary>
    public void Expand()
    {
    }

    /// <summary>Goes to the dictionary in the code (the host's navigation: none here).</summary>
    public void Navigate()
    {
    }

    public class ResourceDictionaryTarget
    {
      private readonly ITreeNodePointer<ITreeNode> myPointer;

      public ResourceDictionaryTarget(ITreeNodePointer<ITreeNode> pointer) => myPointer = pointer;

      /// <summary>The dictionary's element; null once it is gone.</summary>
      public ITreeNode Element => myPointer?.GetTreeNode();
    }
  }
}
