/*
 * Exposes the gray code completion settings to Visual Studio through an RD extension. Four
 * application-wide settings are bound as live properties, with notifications on the primary
 * apartment, and flowed into the matching viewable properties. ShiftTabHintShouldBeShown also
 * flows back the other way, so a change on the protocol side is written into the setting. The
 * other three settings only travel from the settings store outward.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Collections.Viewable;
using static JetBrains.DataFlow.SignalIntoViewableEx;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Reflection;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Backend.TextControl.GrayCodeCompletion;
using JetBrains.Platform.VisualStudio.Util;
using JetBrains.Rd.Reflection;
using JetBrains.TextControl;

namespace JetBrains.Platform.VisualStudio.Backend.TextControl.GrayCodeCompletion
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  [RdExt]
  internal class GrayCodeCompletionBackendToVisualStudioInterop : RdShellExtReflectionBindable,
    IGrayCodeCompletionBackendToVisualStudioInterop
  {
    public IViewableProperty<bool> IsEnabled { get; }
    public IViewableProperty<bool> InvokeOnNewLine { get; }
    public ISignal<RunningTextControlId> TriggerManualCompletion { get; private set; }

    public IViewableProperty<bool> IsExperimentalCompletionEnabled { get; }
    public IViewableProperty<bool> ShiftTabHintShouldBeShown { get; }

    public GrayCodeCompletionBackendToVisualStudioInterop(Lifetime lifetime,
      RdShell rd, ISettingsStore settingsStore, IThreading threading) : base(lifetime, rd)
    {
      // Application-wide context, so the values follow the global settings layer and update for as
      // long as the lifetime lives.
      var contextBoundSettingsStore = settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);
      // Setting change notifications are delivered on the primary thread.
      var apartment = ApartmentForNotifications.Primary(threading);
      var isEnabledProperty = contextBoundSettingsStore
        .GetValueProperty2(lifetime,
          (GrayCodeCompletionSettings key) => key.IsEnabled,
          apartment: apartment);
      var invokeOnNewLineProperty = contextBoundSettingsStore.GetValueProperty2(lifetime,
        (GrayCodeCompletionSettings key) => key.InvokeOnNewLine, apartment);
      var isExperimentalCompletionEnabledProperty = contextBoundSettingsStore.GetValueProperty2(lifetime,
        (GrayCodeCompletionSettings key) => key.IsExperimentalCompletionEnabled, apartment);
      var shiftTabHintShouldBeShown = contextBoundSettingsStore.GetValueProperty2(lifetime,
        (GrayCodeCompletionSettings key) => key.ShiftTabHintShouldBeShown, apartment);

      // One-way flows: a setting change updates the exposed property, while writes to the property
      // do not reach these settings.
      isEnabledProperty.FlowInto(lifetime, IsEnabled);
      invokeOnNewLineProperty.FlowInto(lifetime, InvokeOnNewLine);
      isExperimentalCompletionEnabledProperty.FlowInto(lifetime, IsExperimentalCompletionEnabled);
      shiftTabHintShouldBeShown.FlowInto(lifetime, ShiftTabHintShouldBeShown);
      // The reverse flow makes this one setting two-way, so a value set through the protocol
      // property is stored in settings.
      ShiftTabHintShouldBeShown.FlowInto(lifetime, shiftTabHintShouldBeShown);
    }
  }
}
