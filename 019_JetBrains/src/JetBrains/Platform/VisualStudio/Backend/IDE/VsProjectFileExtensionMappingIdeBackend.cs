/*
 * For every text control, listens to its BwdVsEditorTypeGuid transport property. When a new
 * non-default editor type GUID arrives, it records a project type mapping for the project file of
 * that control's document. The class has no members of its own, and its static method is
 * registered as a component through its attribute.
 */
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Common.Ide;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.TextControl;

namespace JetBrains.Platform.VisualStudio.Backend.IDE
{
  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
  class VsProjectFileExtensionMappingIdeBackend // hack for enabling components
  {
    [SolutionComponent(InstantiationEx.LegacyDefault)]
    public static void MonitorEditorTypeGuids(Lifetime lifetime, IProjectTypeMapperFromEditor mapperFromEditor,
                                              ITextControlManager textControlManager,
                                              DocumentManager documentManager, IShellLocks locks)
    {
      // Each subscription is tied to lf, the lifetime passed for that text control.
      textControlManager.TextControls.ForEachItem(lifetime, (lf, tc) =>
      {
        tc.Transport.PropertyBag.GetOrCreateProperty(VsProjectFileExtensionMappingTransport.BwdVsEditorTypeGuid)
          .Change.Advise_HasNew(lf, args =>
          {
            var editorTypeGuid = args.New;
            // The default value of the GUID is ignored, so no mapping is defined from it.
            if (editorTypeGuid == default) return;

            locks.ExecuteWithReadLock(() =>
            {
              // Documents with no project file produce a null descriptor and are skipped.
              var descriptor = documentManager.TryGetProjectFile(tc.Document)?.ToProjectFileSearchDescriptor();
              if (descriptor != null)
                mapperFromEditor.TryDefineProjectTypeMapping(descriptor, editorTypeGuid);
            });
          });
      });
    }
  }
}
