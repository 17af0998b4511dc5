/*
 * Base diagram node for a code declaration such as a type or a member. The constructor records the
 * element's short name, hash code, containing project module and solution, and keeps an envoy so
 * the live element can be resolved again later under the shell read lock. Name, hashing and
 * equality use these stored values, so they stay stable after the element becomes invalid, while
 * DeclaredElement and IsPsiValid reflect the current code.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Diagramming;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Grouping;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl
{
  public class DeclaredElementDiagramNode : DiagramGraphNode, IDeclaredElementNode, ISolutionHolderNode
  {
    private JetBrains.MelbeTra.Psi.DeclaredElementEnvoy<IClrDeclaredElement> myDeclaredElementEnvoy;
    private readonly string myName;
    [CanBeNull] private IModule myModule;
    private readonly int myCachedHashCode;
    private readonly IShellLocks myShellLocks;

    public DeclaredElementDiagramNode(IClrDeclaredElement declaredElement)
    {

      myDeclaredElementEnvoy = new DeclaredElementEnvoy<IClrDeclaredElement>(declaredElement);
      // The hash is cached so it stays constant for the node's whole life, which hash-based
      // collections of nodes rely on.
      myCachedHashCode = declaredElement.GetHashCode();
      myName = declaredElement.ShortName;
      myModule = declaredElement.Module.ContainingProjectModule;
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
        using (myShellLocks.UsingReadLock())
          return myDeclaredElementEnvoy.GetValidDeclaredElement();
      }
    }

    public bool IsPsiValid()
    {
      // The envoy is resolved once, under its own read lock, and the result is checked.
      var declaredElement = DeclaredElement;
      return declaredElement != null && declaredElement.IsValid();
    }

    [CanBeNull]
    public IModule ContainingModule
    {
      get { return myModule; }
    }

    protected bool Equals(DeclaredElementDiagramNode other)
    {
      // Two nodes of the same runtime type count as equal when the element hash codes taken at
      // construction match.
      return Equals(myCachedHashCode, other.myCachedHashCode);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((DeclaredElementDiagramNode)obj);
    }

    public override int GetHashCode()
    {
      return myCachedHashCode;
    }

    private ISolution mySolution;
    public ISolution Solution
    {
      get { return mySolution; }
    }

    /// <summary>
    /// Dispose drops only the solution and module references; the name, hash and envoy remain.
    /// </summary>
    public void Dispose()
    {
      mySolution = null;
      myModule = null;
    }
  }
}
