/*
 * Declares two action types of the same shape. One is inserted last in InternalProjectsMenu, with
 * a constructor taking six hierarchy, MSBuild and C++ IntelliSense dump actions. The other is
 * inserted last in IdeProjectReferencesIntoInternalProjectsMenu, with a constructor taking the two
 * project-reference actions. Neither constructor body stores or calls its arguments.
 */
using JetBrains.IDE;
using JetBrains.IDE.Internal;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.ProjectModel;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;
using JetBrains.Application.UI.ActionsRevised;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu.Groups;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.InternalMenu;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal
{
  public class VisualStudioIntoInternalProjectsMenu : IAction, IInsertLast<InternalProjectsMenu>
  {
    public VisualStudioIntoInternalProjectsMenu(DumpVsHierarchyAction dumpVsHierarchyAction, DumpVsHierarchyDeferredAction dumpVsHierarchyDeferredAction, 
      DumpSelectedHierarchyAction dumpSelectedHierarchy, DumpVsHierarchyMappingActionHandler dumpVsHierarchyMappingActionHandler, DumpMsbuildProjectAction dumpMsbuildProjectAction,
      DumpCppIntelliSenseInfoAction dumpCppIntelliSenseInfoAction)
    {
    }

  }

  public class VisualStudioIntoProjectReferencesIntoInternalProjectsMenu : IAction, IInsertLast<IdeProjectReferencesIntoInternalProjectsMenu>
  {
    public VisualStudioIntoProjectReferencesIntoInternalProjectsMenu(ForceUpdateProjectReferences forceUpdateProjectReferences, ShowReferencesGivenByVs showReferencesGivenByVs)
    {
    }
  }
}
