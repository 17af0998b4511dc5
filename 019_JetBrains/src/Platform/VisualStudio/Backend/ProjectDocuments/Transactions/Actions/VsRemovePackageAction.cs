/*
 * Commits removal of a package reference by uninstalling the package through NuGetPackageManager
 * and then notifying listeners. Commit passes the owner project and the package id taken from the
 * reference descriptor. OnPackageRemoved fires only after UninstallPackage returns, so an
 * exception from the uninstall prevents the event.
 */
namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  using JetBrains.Annotations;
  using JetBrains.Application.Threading;
  using JetBrains.DocumentManagers.Transactions;
  using JetBrains.DocumentManagers.Transactions.Actions;
  using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
  using JetBrains.ProjectModel.References;
  using JetBrains.ProjectModel.Resolver;
  using JetBrains.ProjectModel.Search;

  [UsedImplicitly]
  public class VsRemovePackageAction : RemovePackageAction
  {
    private readonly NuGetPackageManager myNuGetApi;
    private readonly IProjectToPackageReferenceSearchDescriptor myReferenceToRemove;
    private readonly NugetPackageResolver myPackageResolver;

    public VsRemovePackageAction(
        IShellLocks locks,
        NuGetPackageManager nuGetApi,
        IProjectToPackageReferenceSearchDescriptor referenceToRemove,
        NugetPackageResolver packageResolver)
        : base(locks)
    {
      myNuGetApi = nuGetApi;
      myReferenceToRemove = referenceToRemove;
      myPackageResolver = packageResolver;
    }

    public override void Commit()
    {
      myNuGetApi.UninstallPackage(myReferenceToRemove.OwnerProject, myReferenceToRemove.ReferenceTargetSpec.Id.ID);
      // Subscribers receive the same descriptor that was removed, so they can tell which project
      // and package were affected.
      myPackageResolver.OnPackageRemoved.Fire(myReferenceToRemove);
    }
  }
}
