/*
 * Commits removal of a module reference by converting the reference held by the base action into a
 * descriptor for the editor interop's RemoveReference. The constructor passes the reference, locks
 * and resolve manager to the base action and keeps only the interop.
 */
namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  using JetBrains.Annotations;
  using JetBrains.Application.Threading;
  using JetBrains.DocumentManagers.Transactions.Actions;
  using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
  using JetBrains.ProjectModel.Search;

  [UsedImplicitly]
  public class VsRemoveReferenceAction : RemoveReferenceAction
  {
    private readonly IVsProjectModelEditorInterop myProjectModelEditor;

    public VsRemoveReferenceAction(
        IProjectToModuleReference referenceToRemove, IShellLocks locks,
        IModuleReferenceResolveManager moduleReferenceResolveManager, IVsProjectModelEditorInterop projectModelEditor)
        : base(referenceToRemove, locks, moduleReferenceResolveManager)
    {
      myProjectModelEditor = projectModelEditor;
    }

    public override void Commit()
    {
      myProjectModelEditor.RemoveReference(ReferenceToRemove.ToProjectToModuleReferenceDescriptor());
    }
  }
}
