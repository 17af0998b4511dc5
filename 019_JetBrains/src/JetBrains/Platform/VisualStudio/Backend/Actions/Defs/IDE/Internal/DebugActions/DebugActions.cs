/*
 * Defines internal diagnostic actions that each forward one call to the
 * IBackendToVisualStudioInternalShellActionsInterop component resolved from the action's data
 * context. Every Update returns true without touching the presentation or calling nextUpdate, so
 * each action is always shown enabled. No Execute calls nextExecute. The dumping, listing and
 * window work happens behind the interop; these classes only map an action entry to one interop
 * method.
 */
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions.Internal;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.DebugActions
{
  /// <summary>
  /// Shows the DTE properties tester window, and its IInsertFirst marker places it at the start of
  /// VisualStudioInternalGroup.
  /// </summary>
  [Action("DTE Properties Tester", Id = 1092)]
  [UsedImplicitly]
  public class DTEPropertiesTesterShowAction : IExecutableAction, IInsertFirst<VisualStudioInternalGroup>
  {
    /// <summary>
    /// Implemented explicitly, so Execute and Update can be reached only through IExecutableAction,
    /// unlike the public members of the other actions in this file.
    /// </summary>
    void IExecutableAction.Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // GetComponent is called without a null check, so the interop has to be registered in any
      // context this action runs in.
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().ShowDTEPropertiesTesterWindow();
    }

    bool IExecutableAction.Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Always enabled, and the presentation is left as given.
      return true;
    }
  }


  /// <summary>
  /// Has an Id but no insertion marker, so this class declares no group placement for itself, like
  /// most actions in this file.
  /// </summary>
  [Action("Dump Active Shortcuts", Id = 4733)]
  public class DumpActiveShortcutsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The whole action is this one interop call, with no arguments taken from the context.
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().DumpActiveShortcuts();
    }
  }


  /// <summary>
  /// Lists every VS command through the interop's DumpAllVsCommands.
  /// </summary>
  [Action("Dump All VS Commands", Id = 293)]
  public class DumpAllVsCommandsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().DumpAllVsCommands();
    }
  }


  /// <summary>
  /// Dumps command bars through the interop.
  /// </summary>
  [Action("Dump VS Command Bars", Id = 94)]
  public class DumpCommandBarsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().DumpCommandBars();
    }
  }


  /// <summary>
  /// The attribute here passes an extra string before the display text.
  /// </summary>
  [Action("DumpBindings", "Dump VS Command Bindings", Id = 93)]
  public class DumpCommandBindingsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().DumpCommandBindings();
    }
  }


  /// <summary>
  /// Forwards to the interop's DumpConflictingActions.
  /// </summary>
  [Action("Dump Conflicting Actions", Id = 101)]
  public class DumpConflictingActionsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().DumpConflictingActions();
    }
  }


  /// <summary>
  /// Forwards to DumpOverriddenVsCommands on the interop.
  /// </summary>
  [Action("Dump Overridden VS Commands", Id = 2192)]
  public class DumpOverriddenVsCommands : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().DumpOverriddenVsCommands();
    }
  }


  /// <summary>
  /// Forwards to the interop's DumpProfileSettingsTree.
  /// </summary>
  [Action("Dump Profile Settings Tree", Id = 9845)]
  public class DumpProfileSettingsTree : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().DumpProfileSettingsTree();
    }
  }


  /// <summary>
  /// Forwards to the interop's DumpProjectFileTypes.
  /// </summary>
  [Action("Dump Project File Types", Id = 5287)]
  public class DumpProjectFileTypes : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().DumpProjectFileTypes();
    }
  }


  /// <summary>
  /// Forwards to the interop's DumpActionManagerSettings.
  /// </summary>
  [Action("Dump VS ActionManager Settings", Id = 4068)]
  public class DumpActionManagerSettings : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().DumpActionManagerSettings();
    }
  }


  /// <summary>
  /// Its attribute carries no Id, and the same holds for the two actions after it.
  /// </summary>
  [Action("Dump VS and R# Shortcuts")]
  public class DumpVsAndMelbeTraShortcutsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The method name is used as it stands on the interop.
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().DumpVsAndMelbeTraShortcuts();
    }
  }


  /// <summary>
  /// DumpVskFile takes no path, so any choice of file is made inside the interop call.
  /// </summary>
  [Action("Dump VSK file...")]
  public class DumpVskFileAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().DumpVskFile();
    }
  }


  /// <summary>
  /// Its IInsertLast marker places it at the end of VisualStudioInternalGroup.
  /// </summary>
  [Action("Dump VS Window Frames")]
  public class DumpVsWindowFrames : IExecutableAction, IInsertLast<VisualStudioInternalGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().DumpVsWindowFrames();
    }
  }
}
