/*
 * Tree model whose root is whatever the supplied function returns. The function is evaluated at
 * construction and again on every update, and each update disposes the old root first. Only the
 * update paths build the root's children.
 */
#nullable enable
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger;

public partial class DebugDataTipDescriptor
{
  public class PropertyDebugDataTipTreeModel(Lifetime lifetime, ISolution solution, Func<DebugProperty2> evaluateRoot)
    : DebugDataTipTreeModel(lifetime, solution)
  {
    [NotNull]
    private readonly Func<DebugProperty2> myEvaluateRoot = evaluateRoot;
    [CanBeNull]
    private DebugProperty2? myInnerRoot = evaluateRoot();

    [CanBeNull]
    public override object? RootNode => myInnerRoot;

    public override void Dispose()
    {
      myInnerRoot?.Dispose();
    }

    public override void UpdateRoot()
    {
      myInnerRoot?.Dispose();
      myInnerRoot = myEvaluateRoot();
      myInnerRoot?.BuildChildren();
    }
    public override Task UpdateRootAsync()
    {
      myInnerRoot?.Dispose();
      myInnerRoot = myEvaluateRoot();
      if (myInnerRoot != null)
        return myInnerRoot.BuildChildrenAsync(Lifetime);
      return Task.CompletedTask;
    }
  }
}
