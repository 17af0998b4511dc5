/*
 * Menu actions that filter the build-events tree by event kind. Each concrete action passes only
 * its action id to the abstract base, which looks up the event kinds for that id and whether it is
 * exclusive. Execute applies them to the KindFilter of the SolBuildEventsBrowserDescriptor found
 * in the data context, and Update marks the action checked when that filter already includes them.
 * A separate action flips the descriptor's ShowWarnings flag instead of touching KindFilter.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
	public class SolBuildEventsFilterActionGroup : IAction
	{
		public SolBuildEventsFilterActionGroup(SolBuildEventsFilterErrorsActions solBuildEventsFilterErrorsActions, 
			SolBuildEventsFilterWarningsActions solBuildEventsFilterWarningsActions,
			SolBuildEventsFilterOutputActions solBuildEventsFilterOutputActions, 
			SolBuildEventsFilterConsoleActions solBuildEventsFilterConsoleActions, 
			SolBuildEventsFilterServiceActions solBuildEventsFilterServiceActions, 
			Separator sep, SolBuildEventsFilterAllActions solBuildEventsFilterActions)
		{
		}
	}

	public abstract class SolBuildEventsFilterActions : ICheckableAction, IAction
	{
    /// <summary>
    /// Errors and OnlyErrors both map to Error alone and differ only in exclusivity; Everything
    /// maps to every value of the enum.
    /// </summary>
    private readonly Dictionary<string, SolBuildEventKind[]> myMapActionIdToKinds = new Dictionary<string, SolBuildEventKind[]>
		{
			{ Console, new[] { SolBuildEventKind.Console } },
			{ Errors, new[] { SolBuildEventKind.Error } },
			{ Everything, TogglingFilter<SolBuildEventKind>.EverythingInEnum },
			{ OnlyErrors, new[] { SolBuildEventKind.Error } },
			{ OnlyErrorsWarnings, new[] { SolBuildEventKind.Error, SolBuildEventKind.Warning } },
			{ Output, new[] { SolBuildEventKind.Output } },
			{ Service, new[] { SolBuildEventKind.Status } },
			{ Warnings, new[] { SolBuildEventKind.Warning } }
		};

		protected const string Everything = "SolBuilderDuo.EventsView.Filter.ShowAll";
		protected const string Errors = "SolBuilderDuo.EventsView.Filter.ShowErrors";
		protected const string Output = "SolBuilderDuo.EventsView.Filter.ShowOutput";
		protected const string Warnings = "SolBuilderDuo.EventsView.Filter.ShowWarnings";
		protected const string Service = "SolBuilderDuo.EventsView.Filter.ShowService";
		protected const string Console = "SolBuilderDuo.EventsView.Filter.ShowConsole";
		protected const string OnlyErrorsWarnings = "SolBuilderDuo.EventsView.Filter.ShowWarningsAndErrors";
		protected const string OnlyErrors = "SolBuilderDuo.EventsView.Filter.ShowErrorsOnly";
		/// <summary>
		/// Only OnlyErrors and OnlyErrorsWarnings replace the filter outright; ids missing from
		/// this map are treated as non-exclusive, that is, they toggle.
		/// </summary>
		private readonly Dictionary<string, bool> myMapActionIdToIsExclusive = new Dictionary<string, bool>
		{
			{ OnlyErrors, true },
			{ OnlyErrorsWarnings, true },
		};
		private readonly bool myIsExclusive;
		private readonly SolBuildEventKind[] myKinds;

    protected SolBuildEventsFilterActions([NotNull] string actionid)
		{
      if (actionid == null) throw new ArgumentNullException("actionid");
			myIsExclusive = myMapActionIdToIsExclusive.TryGetValue(actionid);
			// The indexer throws KeyNotFoundException for an id missing from the map, so a
			// subclass must pass one of the constants above.
			myKinds = myMapActionIdToKinds[actionid];
		}

		public void Execute(IDataContext context)
		{
      // If the data context has no descriptor, or one of another type, Execute does nothing.
      var descriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as SolBuildEventsBrowserDescriptor;
			if (descriptor != null)
			{
				// For example, Show Warnings toggles Warning in or out, while the
				// warnings-and-errors id replaces the filter with exactly Error and Warning.
				descriptor.KindFilter.Apply(myIsExclusive, myKinds);
			}
		}

		public bool Update(IDataContext context, CheckedActionPresentation presentation)
		{
      var descriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as SolBuildEventsBrowserDescriptor;
			if (descriptor == null) return false;

			// An exclusive action is checked only when the filter holds exactly its kinds; any
			// other action is checked when all its kinds are present. With the filter at Error and
			// Warning, Show Errors, Show Warnings and the warnings-and-errors action are all
			// checked.
			presentation.Checked = descriptor.KindFilter.IsIncluded(myIsExclusive, myKinds);
			return true;
		}
	}

	/// <summary>
	/// Each subclass below only binds its id constant to the base; all behavior lives in
	/// SolBuildEventsFilterActions.
	/// </summary>
	[Action(Errors, "Show Errors", Id = 515, Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoEventsViewFilterShowErrors))]
	public class SolBuildEventsFilterErrorsActions : SolBuildEventsFilterActions
	{
		public SolBuildEventsFilterErrorsActions() : base(Errors)
		{
		}
	}

	[Action(Warnings, "Show Warnings", Id = 516, Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoEventsViewFilterShowWarnings))]
	public class SolBuildEventsFilterWarningsActions : SolBuildEventsFilterActions
	{
		public SolBuildEventsFilterWarningsActions() : base(Warnings)
		{
		}
	}

	[Action(Output, "Show Messages", Id = 517, Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoEventsViewFilterShowOutput))]
	public class SolBuildEventsFilterOutputActions : SolBuildEventsFilterActions
	{
		public SolBuildEventsFilterOutputActions() : base(Output)
		{
		}
	}

	[Action(Service, "Show Status Messages", Id = 518, Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoEventsViewFilterShowService))]
	public class SolBuildEventsFilterServiceActions : SolBuildEventsFilterActions
	{
		public SolBuildEventsFilterServiceActions() : base(Service)
		{
		}
	}

	[Action(Console,"Show Console Output", Id = 1168,  Icon =typeof(SolBuilderDuoThemedIcons.SolBuilderDuoEventsViewFilterShowConsole))]
	public class SolBuildEventsFilterConsoleActions : SolBuildEventsFilterActions
	{
		public SolBuildEventsFilterConsoleActions() : base(Console)
		{
		}
	}

	/// <summary>
	/// Show All is non-exclusive, so it toggles every kind. With only Error enabled, one removal is
	/// fewer than the enum length, so all kinds are added. With every kind enabled, all are
	/// removed.
	/// </summary>
	[Action(Everything, "Show All", Id = 1169, Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoEventsViewFilterShowAll))]
	public class SolBuildEventsFilterAllActions : SolBuildEventsFilterActions
	{
		public SolBuildEventsFilterAllActions() : base(Everything)
		{
		}
	}

  /// <summary>
  /// Works apart from KindFilter: its checked state mirrors descriptor.ShowWarnings, and Execute
  /// inverts that flag.
  /// </summary>
  [Action("SolBuildEventsShowWarningsActions","Show Warnings", Icon=typeof(CommonThemedIcons.Warning))]
  public class SolBuildEventsShowWarningsActions : ICheckableAction, IAction
	{
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
		{
      var descriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as SolBuildEventsBrowserDescriptor;
			if (descriptor == null) return false;

			presentation.Checked = descriptor.ShowWarnings;
			return true;
		}

		public void Execute(IDataContext context)
		{
      var descriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as SolBuildEventsBrowserDescriptor;
			if (descriptor != null)
			{
				descriptor.ShowWarnings = !descriptor.ShowWarnings;
			}
		}
	}
}
