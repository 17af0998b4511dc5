/*
 * An empty action group placed last in the internal Visual Studio menu.
 */
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;

public class VisualStudioInternalGroup : IAction, IInsertLast<InternalVisualStudioMenu>;
