// Stand-in for the IDE integration's log of the IntelliSense sessions of a text control's view in Visual Studio's
// editor (Visual Studio 2015): when trace logging is on, each session that Visual Studio's session stack of the view
// pushes or pops is logged.
using System;
using System.Collections.Specialized;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Util;
using Microsoft.VisualStudio.Language.Intellisense;

namespace JetBrains.Platform.VisualStudio.SinceVs14.TextControl.Intellisense.Internal
{
  public class VsIntellisenseSessionStackLoggerSinceVs14
  {
    protected readonly ILogger myLogger;

    public VsIntellisenseSessionStackLoggerSinceVs14(Lifetime lifetime, ILogger logger,
      Lazy<Optional<IIntellisenseSessionStackMapService>> service, VsTextControlDevTenEnvoy textControlEnvoy)
    {
      myLogger = logger;
      if (!IsLoggerEnabled())
        return;
      var sessions = service.Value.CanBeNull?.GetStackForTextView(textControlEnvoy.VsTextView)?.Sessions as INotifyCollectionChanged;
      if (sessions == null)
        return;
      void OnChanged(object sender, NotifyCollectionChangedEventArgs args)
      {
        foreach (var session in args.NewItems ?? new object[0])
          LogEvent(session, "pushed");
        foreach (var session in args.OldItems ?? new object[0])
          LogEvent(session, "popped");
      }
      lifetime.Bracket(() => sessions.CollectionChanged += OnChanged, () => sessions.CollectionChanged -= OnChanged);
    }

    protected bool IsLoggerEnabled() => myLogger.IsTraceEnabled();

    protected void LogEvent(object session, string text) =>
      myLogger.Trace($"Session {StringUtil.GenerateRandomNameForObject(session)} {text}");
  }
}
