/*
 * Adapts debugger properties to the tree adapter interface: every node object is cast to
 * IDebugProperty, children come from GetChildren, and building is handed to the property.
 * Subclasses supply the root and decide how it is refreshed. When children are built, a child with
 * children of its own that also has highlighted children in the visualizer settings is built one
 * level further. Two comparison methods decide node identity for the tree; the second uses plain
 * reference identity for some names.
 */
#nullable enable
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Options;
using JetBrains.MelbeTra.Feature.Services.UI.AsyncTreeBrowser;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger;

public partial class DebugDataTipDescriptor
{
  public abstract class DebugDataTipTreeModel : ITreeModelAdapter, IDisposable
  {
    private readonly ISolution mySolution;
    private readonly DebugVisualizerSettingHelper myDebugVisualizerSettingHelper;
    protected readonly Lifetime Lifetime;
  
    public abstract object? RootNode { get; }

    public abstract void Dispose();
    public abstract void UpdateRoot();
    public abstract Task UpdateRootAsync();

    protected DebugDataTipTreeModel(Lifetime lifetime, ISolution solution)
    {
      mySolution = solution;
      Lifetime = lifetime;
    
      myDebugVisualizerSettingHelper = new DebugVisualizerSettingHelper(solution.GetSettingsStore());
    }

    /// <summary>
    /// Casts throw for nodes that are not IDebugProperty. ToList returns a snapshot of the current
    /// children.
    /// </summary>
    public ICollection GetOutgoing(object node) => ((IDebugProperty)node).GetChildren().ToList();

    public bool CanHaveChildren(object node) => ((IDebugProperty)node).HasChildren;

    public bool IsOutgoingBuilt(object node) => ((IDebugProperty)node).IsChildrenBuilt();

    public async Task BuildOutgoingAsync(object parentNode, JetBrains.Application.Progress.IProgressIndicator? progressIndicator = null, bool sync = false)
    {
      await ((IDebugProperty)parentNode).BuildChildrenIfNotBuiltAsync(Lifetime);
    
      var children = ((IDebugProperty)parentNode).GetChildren();
      // The progress total is the child count, and it advances once per child, whether or not that
      // child is built.
      progressIndicator?.Start(children.Count);
    
      foreach (var debugProperty in children)
      {
        progressIndicator?.Advance();
        // Only one extra level is built: a child's own children are not checked further.
        if (debugProperty is DebugProperty2 child && !myDebugVisualizerSettingHelper.GetHighlightedChildren(child).IsEmpty() && child.HasChildren)
          await child.BuildChildrenIfNotBuiltAsync(Lifetime);
      }
    }
  
    [Obsolete("Use BuildOutgouingAsync")]
    public void BuildChildrenOnUIThread(object parentNode)
    {
      // Synchronous path that must run on the main thread.
      mySolution.Locks.AssertMainThread();
      ((IDebugProperty)parentNode).BuildChildrenIfNotBuilt();
      foreach (IDebugProperty debugProperty in ((IDebugProperty)parentNode).GetChildren())
      {
        if (debugProperty is DebugProperty2 child && !myDebugVisualizerSettingHelper.GetHighlightedChildren(child).IsEmpty() && child.HasChildren && !child.IsChildrenBuilt())
          // force initialize child values for colored brackets
          child.BuildChildren();
      }
    }

    public bool SemanticCompare(object firstNode, object secondNode)
    {
      // DebugProperty2 pairs compare with their own Equals. Any other pair falls back to
      // object.Equals.
      if (firstNode is DebugProperty2 first && secondNode is DebugProperty2 second)
        return first.Equals(second);
      return Equals(firstNode, secondNode);
    }

    /// <summary>
    /// A name in brackets whose inner text is not an integer, such as "[x]" or "[]", or the name
    /// "base", compares by reference. Numeric indexes such as "[3]" and all other names use Equals.
    /// </summary>
    public bool RecursionPreventionCompare(object? firstNode, object? secondNode)
    {
      if (firstNode is DebugProperty2 first && secondNode is DebugProperty2 second)
      {
        var name1 = first.GetName();
        if ((name1.StartsWith("[") && name1.EndsWith("]") 
             && !long.TryParse(name1.Substring(1, name1.Length - 2), out long _)
            ) || name1 == "base"
           )
          return firstNode == secondNode; // when DebugProperty is item in array
        var name2 = second.GetName();
        if ((name2.StartsWith("[") && name2.EndsWith("]") 
             && !long.TryParse(name2.Substring(1, name2.Length - 2), out long _)
            ) || name2 == "base"
           )
          return firstNode == secondNode;
      
        return first.Equals(second);
      }
      return Equals(firstNode, secondNode);
    }
  }
}
