/*
 * Commits removal of a NuGet package reference. The package is uninstalled from the owner project
 * by its ID through the NuGet manager, and then the resolver's package-removed signal fires with
 * the removed reference.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.References;
using JetBrains.ProjectModel.Resolver;
using JetBrains.ProjectModel.Search;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class VsRemovePackageAction : RemovePackageAction
  {
    [NotNull]
    private readonly NuGetPackageManager myNuGetApi;
    [NotNull]
    private readonly IProjectToPackageReferenceSearchDescriptor myReferenceToRemove;
    [NotNull]
    private readonly NugetPackageResolver myPackageResolver;
    
    public VsRemovePackageAction(
      [NotNull] IShellLocks locks,
      [NotNull] NuGetPackageManager nuGetApi,
      [NotNull] IProjectToPackageReferenceSearchDescriptor referenceToRemove,
      [NotNull] NugetPackageResolver packageResolver) : base(locks)
    {
      myNuGetApi = nuGetApi;
      myReferenceToRemove = referenceToRemove;
      myPackageResolver = packageResolver;
    }

    public override void Commit()
    {
      myNuGetApi.UninstallPackage(myReferenceToRemove.OwnerProject, myReferenceToRemove.NugetId.ID);
      // The signal fires only after the uninstall returns, so if the uninstall throws, subscribers
      // are never told the package was removed.
      myPackageResolver.OnPackageRemoved.Fire(myReferenceToRemove);
    }
  }
}
