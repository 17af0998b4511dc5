/*
 * Base diagram node for a declared element that keeps an envoy instead of the element itself,
 * re-resolving it under the shell read lock on every DeclaredElement access. Name, module,
 * solution and hash code are captured once at construction, so they stay available after the
 * element becomes invalid. IsPsiValid builds on DeclaredElement, and equality uses only the
 * captured hash code.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Diagramming;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Grouping;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.UI;
using JetBrains.UI.Diagramming;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl
{
  public class DeclaredElementDiagramNode : DiagramGraphNode, IDeclaredElementNode, ISolutionHolderNode
  {
    private readonly string myName;
    private IModule myModule;

    private readonly DeclaredElementEnvoy<IClrDeclaredElement> myDeclaredElementEnvoy;
    private ISolution mySolution;
    private readonly int myCachedHashCode;
    private readonly IShellLocks myShellLocks;


    public DeclaredElementDiagramNode([NotNull] IClrDeclaredElement declaredElement)
    {
      myDeclaredElementEnvoy = new DeclaredElementEnvoy<IClrDeclaredElement>(declaredElement, null);
      // Caching the hash keeps it fixed for the node's lifetime, so the node stays findable in
      // hash sets even after its element is invalidated.
      myCachedHashCode = declaredElement.GetHashCode();
      myName = declaredElement.ShortName;
      myModule = declaredElement.Module.ContainingProjectModule;
      // New nodes start marked valid; PSI validity is checked separately through IsPsiValid.
      IsValid = true;
      mySolution = declaredElement.GetSolution();
      myShellLocks = Shell.Instance.Locks;
    }


    public override string Name
    {
      get { return myName; }
    }

    [CanBeNull]
    public IClrDeclaredElement DeclaredElement
    {
      get
      {
        // Null when the envoy can no longer produce a valid element.
        IClrDeclaredElement res;
        using (myShellLocks.UsingReadLock())
          res = myDeclaredElementEnvoy.GetValidDeclaredElement();
        return res;
      }
    }

    public bool IsPsiValid()
    {
      // DeclaredElement re-resolves under the lock, so it is read once and that result is checked.
      var declaredElement = DeclaredElement;
      return declaredElement!=null && declaredElement.IsValid();
    }

    public IModule ContainingModule
    {
      get { return myModule; }
    }

    protected bool Equals(DeclaredElementDiagramNode other)
    { // IMPORTANT!
      // Two nodes are equal when their captured hash codes match; the elements themselves are not
      // compared.
      return object.Equals(myCachedHashCode, other.myCachedHashCode);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj))
        return false;
      if (ReferenceEquals(this, obj))
        return true;
      if (obj.GetType() != GetType())
        return false;
      return Equals((DeclaredElementDiagramNode)obj);
    }

    public override int GetHashCode()
    {
      return myCachedHashCode;
    }

    public ISolution Solution
    {
      get { return mySolution; }
    }

    #region Implementation of IDisposable

    /// <summary>
    /// Dispose drops the solution and module references, after which Solution and ContainingModule
    /// return null.
    /// </summary>
    public void Dispose()
    {
      mySolution = null;
      myModule = null;
    }

    #endregion
  }
}
