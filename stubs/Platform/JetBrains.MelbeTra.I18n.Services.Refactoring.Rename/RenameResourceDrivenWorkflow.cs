// Stand-in for the resources engine's rename of a resource (an engine, not rebuilt): the arguments its wizard's pages
// share, the resource (still valid while its element is found), its new name, the roots of names offered and the
// naming policy.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Naming.Impl;

namespace JetBrains.MelbeTra.I18n.Services.Refactoring.Rename
{
  public class RenameResourceDrivenWorkflow
  {
    public class Arguments
    {
      public Arguments(IDeclaredElementPointer<IDeclaredElement> resourceElement, string resourceElementNewName,
        IList<string> roots, NamingPolicy namingPolicy)
      {
        ResourceElement = resourceElement;
        ResourceElementNewName = resourceElementNewName;
        Roots = roots;
        NamingPolicy = namingPolicy;
      }

      public IDeclaredElementPointer<IDeclaredElement> ResourceElement { get; }
      public string ResourceElementNewName { get; set; }
      public IList<string> Roots { get; }
      public NamingPolicy NamingPolicy { get; }

      public bool IsValid() => ResourceElement.FindDeclaredElement() != null;
    }
  }
}
