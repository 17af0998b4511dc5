/*
 * Commits removal of a module reference by sending its search descriptor to the Visual Studio
 * frontend; the resolve manager is passed only to the base action.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Search;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class VsRemoveReferenceAction : RemoveReferenceAction
  {
    [NotNull]
    private readonly IVsProjectModelEditorInterop myProjectModelEditor;

    public VsRemoveReferenceAction([NotNull] IProjectToModuleReference referenceToRemove, [NotNull] IShellLocks locks,
      [NotNull] IModuleReferenceResolveManager moduleReferenceResolveManager, [NotNull] IVsProjectModelEditorInterop projectModelEditor)
      : base(referenceToRemove, locks, moduleReferenceResolveManager)
    {
      myProjectModelEditor = projectModelEditor;
    }

    public override void Commit()
    {
      // The base Commit is not called, so this frontend request is the whole commit.
      myProjectModelEditor.RemoveReference(ReferenceToRemove.ToProjectToModuleReferenceSearchDescriptor());
    }
  }
}
