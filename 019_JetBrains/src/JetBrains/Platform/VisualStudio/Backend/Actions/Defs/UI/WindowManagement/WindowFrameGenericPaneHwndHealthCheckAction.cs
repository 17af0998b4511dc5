/*
 * Opens the control panel view of the HWND destroy workaround component and stays enabled at all
 * times. Both methods are explicit interface implementations, so they are reachable only through
 * IExecutableAction.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.UI.WindowManagement;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.UI.WindowManagement;

[Action("Window Frame Generic Pane HWND Health Check",
	Description = "Control panel for the hack-fix for problems when client HWND of the Window Frame Generic Pane being destroyed",
	Icon = typeof(CommonThemedIcons.Close)
)]
public class WindowFrameGenericPaneHwndHealthCheckAction : IExecutableAction
{
	void IExecutableAction.Execute(IDataContext context, DelegateExecute nextExecute)
	{
		var component = context.GetComponent<IHackFixWindowFrameGenericPaneHwndDestroy>();
		component.ShowControlPanelView();
	}

	bool IExecutableAction.Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
	{
		return true;
	}
}
