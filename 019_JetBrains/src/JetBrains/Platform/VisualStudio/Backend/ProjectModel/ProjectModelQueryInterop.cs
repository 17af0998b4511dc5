/*
 * Answers project-model queries arriving over the Rd protocol. Each call resolves a search
 * descriptor to a live backend project item through the injected locator, then converts the result
 * back into search descriptors. Every query first asserts with NotNull that the locator found the
 * item, so a descriptor with no match fails there instead of returning null. The locator is the
 * only state, and the protocol binding is made once in the constructor for the component's
 * lifetime.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using TargetFrameworkId = JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel
{
  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
  [RdExt]
  public class ProjectModelQueryInterop : RdExtReflectionBindableBase, IProjectModelQueryInterop
  {
    private readonly IBackendProjectModelLocator myLocator;

    public ProjectModelQueryInterop([NotNull] Lifetime lifetime, [NotNull] RdShell rd,
      [NotNull] IBackendProjectModelLocator locator )
    {
      rd.InitBind ( this, lifetime );
      myLocator = locator;
    }

    public IProjectFolderSearchDescriptor GetParentFolder(IProjectFileOrFolderSearchDescriptor searchElement)
    {
      // Returns null when the item has no parent folder, because the null-conditional skips the
      // conversion.
      return myLocator.TryFindProjectItem( searchElement ).NotNull ( searchElement ).ParentFolder?.ToProjectFolderSearchDescriptor ( );
    }

    public List<IProjectFolderSearchDescriptor> GetParentFolders(IProjectFileOrFolderSearchDescriptor searchElement)
    {
      return myLocator.TryFindProjectItem( searchElement ).NotNull ( searchElement ).GetParentFolders ( ).Select ( f => f.ToProjectFolderSearchDescriptor ( ) ).ToList ( );
    }

    public IEnumerable<IProjectModelElementSearchDescriptor> GetSubItems(IProjectFileOrFolderSearchDescriptor searchElement)
    {
      // The as-cast yields null for a file, so a file descriptor gets null rather than an empty
      // list. A folder gets its sub items converted and materialized into a list.
      return ( myLocator.TryFindProjectItem( searchElement ).NotNull ( searchElement ) as IProjectFolder )?.GetSubItems ( ).Select ( i => i.ToProjectModelElementSearchDescriptor ( ) ).ToList ( );
    }

    public BuildAction GetBuildAction( IProjectFileSearchDescriptor projectFileDescriptor, TargetFrameworkId targetFrameworkId )
    {
      // The build action is looked up in the file's properties for the given target framework id.
      return ( myLocator.TryFindProjectFile ( projectFileDescriptor ).NotNull ( "projectFile != null" ) ).Properties.GetBuildAction ( targetFrameworkId );
    }
  }
}
