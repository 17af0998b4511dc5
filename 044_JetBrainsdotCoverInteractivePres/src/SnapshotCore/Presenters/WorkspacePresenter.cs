/*
 * Presents one workspace by joining a fixed set of workspace feature presenters with a replaceable
 * set of snapshot feature presenters drawn from the current snapshot presentation container.
 * Activation requests and view mode changes from both sets are forwarded into this presenter's own
 * signal and property. Each time the container changes, the old snapshot presenters are dropped.
 * Their states are carried over to the new presenters, or the new presenters' states are loaded
 * from settings when there was nothing to carry. Presenter states are stored in settings as
 * DataContract XML keyed by state type name, and communication issues surface as an error
 * notification.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Progress;
using JetBrains.DataFlow;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.Controls.Notifications;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Contract.WorkspaceCore;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Threading;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters
{
  [WorkspacePresentationComponent]
  public class WorkspacePresenter : IWorkspacePresenter
  {
    private readonly WorkspaceId myWorkspaceId;
    private readonly IWorkspacePresentableNameManager myPresentableNameManager;
    private readonly IWorkspaceHealthTracker myWorkspaceHealthTracker;
    private readonly ISimpleSignal myActivationRequested;
    private readonly ISimpleSignal myPresentableNameChanged;
    private readonly ISnapshotPresentationProvider mySnapshotPresentationProvider;

    /// <summary>
    /// The lifetime is not null-checked. Every subscription made here lives for the whole
    /// workspace, while those made in UpdateSnapshotPresenters are bound to a per-container
    /// lifetime.
    /// </summary>
    public WorkspacePresenter(
      Lifetime lifetime,
      [NotNull] WorkspaceId workspaceId,
      [NotNull] IEnumerable<IFeaturePresenter> workspacePresenters,
      [NotNull] ISnapshotPresentationProvider snapshotPresentationProvider,
      [NotNull] IWorkspacePresentableNameManager presentableNameManager,
      [NotNull] IWorkspaceSignalReceiver signalReceiver,
      [NotNull] ISnapshotDialogManager snapshotDialogManager,
      [NotNull] UITaskExecutor uiTaskExecutor,
      [NotNull] IWorkspaceHealthTracker workspaceHealthTracker,
      [NotNull] IWorkspacePresenterTextsProvider textsProvider,
      [NotNull] IWorkspaceProgressTracker progressTracker,
      [NotNull] ISettingsStore settingsStore,
      [NotNull] IThreading threading)
    {
      if (workspacePresenters == null)
        throw new ArgumentNullException("workspacePresenters");
      if (snapshotPresentationProvider == null)
        throw new ArgumentNullException("snapshotPresentationProvider");
      if (signalReceiver == null)
        throw new ArgumentNullException("signalReceiver");
      if (snapshotDialogManager == null)
        throw new ArgumentNullException("snapshotDialogManager");
      if (uiTaskExecutor == null)
        throw new ArgumentNullException("uiTaskExecutor");
      if (textsProvider == null)
        throw new ArgumentNullException("textsProvider");
      if (progressTracker == null)
        throw new ArgumentNullException("progressTracker");
      if (settingsStore == null)
        throw new ArgumentNullException("settingsStore");
      if (threading == null)
        throw new ArgumentNullException("threading");

      myWorkspaceId = workspaceId ?? throw new ArgumentNullException("workspaceId");
      myPresentableNameManager = presentableNameManager ?? throw new ArgumentNullException("presentableNameManager");
      myWorkspaceHealthTracker = workspaceHealthTracker ?? throw new ArgumentNullException("workspaceHealthTracker");
      mySnapshotPresentationProvider = snapshotPresentationProvider;

      myWorkspacePresenters = workspacePresenters.ToArray();
      mySnapshotPresenters = new List<IFeaturePresenter>();
      myStatefulSnapshotPresenters = new List<IStatefulFeaturePresenter>();

      myActivationRequested = new SimpleSignal(lifetime, "WorkspacePresenter.ActivationRequested");
      foreach (var presenter in myWorkspacePresenters.OfType<IActivationControllingFeaturePresenter>())
        presenter.ActivationRequested.FlowInto(lifetime, myActivationRequested);

      // Holds the value last pushed by any view-mode-controlling presenter, workspace-level or
      // snapshot-level, or the mode loaded from snapshot settings.
      ViewMode = new Property<SnapshotViewMode>(lifetime, "WorkspacePresenter.ViewMode");
      foreach (var viewModeControllingPresenter in myWorkspacePresenters.OfType<IViewModeControllingFeaturePresenter>())
        viewModeControllingPresenter.ViewModeChanged.Advise(lifetime, newViewMode => { ViewMode.Value = newViewMode; });

      myPresentableNameChanged = new SimpleSignal(lifetime, "WorkspacePresenter.PresentableNameChanged");
      // Subscribes through signalReceiver to the signal id supplied by the name manager and
      // re-fires it locally as PresentableNameChanged.
      myPresentableNameManager
        .GetPresentableNameChangedSignalId()
        .Advise(lifetime, signalReceiver, () =>
            {
              myPresentableNameChanged.Fire();
              return;
            }
        );


      // Each container value is handed to UpdateSnapshotPresenters together with its own lifetime,
      // and the signal subscriptions made there are bound to that lifetime.
      snapshotPresentationProvider.SnapshotPresentationContainer.ForEachValue(lifetime, UpdateSnapshotPresenters);

      CommunicationIssueNotification = new Property<Notification>(lifetime, "WorkspacePresenter.CommunicationIssueNotification");

      // The handler below skips its work once this lifetime has ended and queues it through
      // threading under the same lifetime.
      var internalLifetimeDefinition = new SynchronizedLifetime(lifetime);

      workspaceHealthTracker.CommunicationIssueOccurred.Advise(lifetime, message =>
        {
          internalLifetimeDefinition.ExecuteIfNotTerminated(() =>
            threading.ExecuteOrQueue(internalLifetimeDefinition, "WorkspacePresenter.CommunicationIssueOccurred", () =>
            {
              // The text is the message, then ". " and the suggestion when both are non-empty;
              // "Timeout" with "Restart" gives "Timeout. Restart", and an empty message gives only
              // the suggestion.
              var messageBuilder = new StringBuilder(message);
              var suggestionText = textsProvider.GetCommunicationIssueSuggestionText();
              if (!string.IsNullOrEmpty(suggestionText))
              {
                if (!string.IsNullOrEmpty(message))
                  messageBuilder.Append(". ");
                messageBuilder.Append(suggestionText);
              }

              CommunicationIssueNotification.Value = new Notification(NotificationType.Error, messageBuilder.ToString());
            }));
        });
    }

    /// <summary>
    /// States are taken before the lists are cleared. Null, rather than an empty sequence, signals
    /// that there were no stateful presenters, which makes UpdateSnapshotPresenters load from
    /// settings instead.
    /// </summary>
    private void ClearOldSnapshotPresenters([CanBeNull] out IEnumerable<IFeaturePresenterState> oldPresenterStates)
    {
      if (myStatefulSnapshotPresenters.Any())
      {
        oldPresenterStates = myStatefulSnapshotPresenters
          .Select(presenter => presenter.GetState())
          .ToArray();

        myStatefulSnapshotPresenters.Clear();
      }
      else
      {
        oldPresenterStates = null;
      }

      mySnapshotPresenters.Clear();
    }

    /// <summary>
    /// Clearing comes first, so a null container or one with no feature presenters leaves no
    /// snapshot presenters. In that case the captured old states are dropped.
    /// </summary>
    private void UpdateSnapshotPresenters(Lifetime lifetime, ILightContainer snapshotPresentationContainer)
    {
      IEnumerable<IFeaturePresenterState> oldPresenterStates;
      ClearOldSnapshotPresenters(out oldPresenterStates);

      if (snapshotPresentationContainer == null)
        return;

      mySnapshotPresenters.AddRange(snapshotPresentationContainer.GetComponents<IFeaturePresenter>());

      if (mySnapshotPresenters.IsEmpty())
        return;

      myStatefulSnapshotPresenters.AddRange(mySnapshotPresenters.OfType<IStatefulFeaturePresenter>());
      var snapshotSettingsProvider = snapshotPresentationContainer.GetComponent<ISnapshotSettingsProvider>();

      // States held by the previous container's presenters take precedence over settings; settings
      // are read only when there were no previous stateful presenters.
      if (oldPresenterStates != null)
      {
        // restore before new states
        RestoreSnapshotPresenterStates(oldPresenterStates);
      }
      else
      {
        LoadSnapshotSettings(snapshotSettingsProvider);
      }

      foreach (var activationControllingPresenter in mySnapshotPresenters.OfType<IActivationControllingFeaturePresenter>())
        activationControllingPresenter.ActivationRequested.FlowInto(lifetime, myActivationRequested);

      foreach (var viewModeControllingPresenter in mySnapshotPresenters.OfType<IViewModeControllingFeaturePresenter>())
        viewModeControllingPresenter.ViewModeChanged.Advise(lifetime, newViewMode => { ViewMode.Value = newViewMode; });

      // Only the first save-capable presenter is subscribed, and its save request writes to this
      // container's settings provider.
      var saveFeaturePresenter = mySnapshotPresenters.OfType<ISaveFeaturePresenter>().FirstOrDefault();
      if (saveFeaturePresenter != null)
        saveFeaturePresenter.SnapshotSettingsSaveRequested.Advise(lifetime, () => { SaveSnapshotSettings(snapshotSettingsProvider); });
    }

    /// <summary>
    /// Fixed at construction, whereas the two collections below are refilled on every container
    /// change; the stateful list is a subset of the snapshot list.
    /// </summary>
    private readonly IReadOnlyCollection<IFeaturePresenter> myWorkspacePresenters;
    private readonly ICollection<IFeaturePresenter> mySnapshotPresenters;
    private readonly ICollection<IStatefulFeaturePresenter> myStatefulSnapshotPresenters;

    public string PresentableName
    {
      get { return myPresentableNameManager.GetPresentableName(); }
    }

    public ISimpleSignal PresentableNameChanged
    {
      get { return myPresentableNameChanged; }
    }

    public bool ConfirmClosing()
    {
      var closeHandlers = mySnapshotPresenters.OfType<IWorkspaceCloseHandler>();
      // Handlers are asked in ascending QueryClosePriority order, and All stops at the first
      // refusal, so later handlers are not queried; with no handlers the result is true.
      return closeHandlers.OrderBy(h => h.QueryClosePriority).All(h => h.QueryClose());
    }

    public void OnBeforeClosed()
    {
      var closeHandlers = mySnapshotPresenters.OfType<IWorkspaceCloseHandler>();
      // Unlike ConfirmClosing, handlers are notified here in collection order, not by priority.
      foreach (var closeHandler in closeHandlers)
        closeHandler.BeforeClosed();
    }

    public IProperty<SnapshotViewMode> ViewMode { get; }

    public IProperty<Notification> CommunicationIssueNotification { get; }

    /// <summary>
    /// Workspace presenter rules are added before snapshot presenter rules, after the four
    /// built-in rules.
    /// </summary>
    public IEnumerable<IDataRule> GetDataRules()
    {
      // The container rule reads the property value when the rule is evaluated, so it yields
      // whichever container is current at that moment.
      var dataRules = DataRules
        .AddRule("ActiveWorkspaceId", WorkspaceDataConstants.ActiveWorkspaceId, context => myWorkspaceId)
        .AddRule("WorkspacePresenter", WorkspaceDataConstants.WorkspacePresenter, this)
        .AddRule("WorkspaceHealthTracker", WorkspaceDataConstants.WorkspaceHealthTracker, context => myWorkspaceHealthTracker)
        .AddRule("SnapshotPresentationContainer", WorkspaceDataConstants.SnapshotPresentationContainer, context => mySnapshotPresentationProvider.SnapshotPresentationContainer.Value);

      foreach (var dataRulesProvider in myWorkspacePresenters.OfType<IDataRulesProvidingFeaturePresenter>())
        dataRules.AddRange(dataRulesProvider.GetDataRules());

      // Snapshot presenter rules come from the presenters present at the time of the call, so they
      // reflect the container current then.
      foreach (var dataRulesProvider in mySnapshotPresenters.OfType<IDataRulesProvidingFeaturePresenter>())
        dataRules.AddRange(dataRulesProvider.GetDataRules());

      return dataRules;
    }
    
    private void RestoreSnapshotPresenterStates(IEnumerable<IFeaturePresenterState> states)
    {
      // Materialized once, because every presenter below enumerates the whole sequence again.
      states = states.AsList();

      // Presenters go in ascending StateRestoringPriority order. Each tries the states in turn
      // until one is accepted, so a single state may be taken by several presenters, and a
      // presenter that accepts none gets InitializeSate.
      foreach (var presenter in myStatefulSnapshotPresenters.OrderBy(presenter => presenter.StateRestoringPriority))
      {
        var restored = states.Any(state => presenter.TryRestoreState(state));
        if (!restored)
          presenter.InitializeSate();
      }
    }

    public ISimpleSignal ActivationRequested
    {
      get { return myActivationRequested; }
    }

    private void SaveSnapshotSettings(ISettingsProvider snapshotSettingsProvider)
    {
      // A null view mode is stored as an empty string, which LoadSnapshotSettings treats as no
      // stored mode.
      snapshotSettingsProvider.SetValue((PresenterSettings key) => key.ViewModeName, ViewMode.Value == null ? string.Empty : ViewMode.Value.Name);

      foreach (var state in myStatefulSnapshotPresenters
        .SelectNotNull(p => p.GetState()))
      {
        var stateValue = ConvertToString(state);
        // Each state is keyed by the short name of its runtime type, the same key that
        // LoadSnapshotSettings looks up through GetStateType().
        snapshotSettingsProvider.SetIndexedValue((PresenterSettings key) => key.FeaturePresenterStates, state.GetType().Name, stateValue);
      }
    }

    private void LoadSnapshotSettings(ISettingsProvider snapshotSettingsProvider)
    {
      var states = new List<IFeaturePresenterState>();
      foreach (var presenter in myStatefulSnapshotPresenters)
      {
        var stateType = presenter.GetStateType();
        var stateValue = snapshotSettingsProvider.GetIndexedValue((PresenterSettings key) => key.FeaturePresenterStates, stateType.Name);
        // A missing, empty or unparseable entry yields null and is skipped, so that presenter
        // falls back to InitializeSate during restore.
        if (ConvertFromString(stateValue, stateType) is IFeaturePresenterState state)
          states.Add(state);
      }

      RestoreSnapshotPresenterStates(states);

      // States are restored before the view mode is applied. An empty stored name leaves ViewMode
      // unchanged.
      var viewModeName = snapshotSettingsProvider.GetValue((PresenterSettings key) => key.ViewModeName);
      if (!string.IsNullOrEmpty(viewModeName))
        ViewMode.Value = new SnapshotViewMode(viewModeName);
    }

    private static string ConvertToString(object value)
    {
      if (value == null)
        return string.Empty;

      var builder = new StringBuilder();

      // The serializer is built for the value's runtime type, so the XML matches the concrete
      // state type that is later read back through GetStateType().
      var serializer = new DataContractSerializer(value.GetType());
      // A serialization failure is caught and logged, and whatever the builder holds at that point
      // is returned.
      Logger.Catch(() =>
        {
          using (var xmlWriter = XmlWriter.Create(builder))
            serializer.WriteObject(xmlWriter, value);
        });
      return builder.ToString();
    }

    private static object ConvertFromString(string value, Type type)
    {
      if (string.IsNullOrEmpty(value))
        return null;

      object result = null;
      var serializer = new DataContractSerializer(type);
      // Any read failure is swallowed without logging, and null is returned, as it is for empty
      // input.
      Logger.CatchSilent(() =>
        {
          using (var reader = XmlReader.Create(new StringReader(value)))
            result = serializer.ReadObject(reader);
        });

      return result;
    }
  }

  /// <summary>
  /// Settings key for snapshot presenters: the view mode name plus one XML string per presenter
  /// state, indexed by state type name.
  /// </summary>
  [SettingsKey(typeof(Missing), "PresenterSettings")]
  public class PresenterSettings
  {
    [SettingsEntry("", "ViewModeName")] public readonly string ViewModeName;

    [SettingsIndexedEntry("FeaturePresenterStates")] public readonly IIndexedEntry<string, string> FeaturePresenterStates;
  }
}
