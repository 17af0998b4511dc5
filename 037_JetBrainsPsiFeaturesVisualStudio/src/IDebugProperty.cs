/*
 * Models a debugger value as a tree node that knows its parent and its index there, has children
 * created by a separate build step, and may carry an error or be re-evaluated.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Lifetimes;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  public interface IDebugProperty : IDisposable, IEquatable<IDebugProperty>
  {
    IDebugProperty Parent { get; }
    int IndexInParent { get; }

    bool HasChildren { get; }
    bool CanBeReevaluated { get; }
    bool HasError { get; }

    bool IsChildrenBuilt();

    IList<IDebugProperty> GetChildren();
    void Reevaluate();


    [Obsolete("Use BuildChildrenAsync. It provides modern way to build children")]
    void BuildChildren();
    Task BuildChildrenAsync(Lifetime lifetime);
  }
}
