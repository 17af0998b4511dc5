/*
 * Reports hyperlink navigations to the feature usage statistics log as a "navigated" event in the
 * "dotnet.hyperlinks" group, version 1. The constructor builds the group, its two fields and the
 * event once. Each later LogHyperlinkNavigation call records the hyperlink's type and the file
 * extension.
 */
#nullable enable

using System;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.UsageStatistics.FUS.Collectors;
using JetBrains.UsageStatistics.FUS.EventLog;
using JetBrains.UsageStatistics.FUS.EventLog.Events;
using JetBrains.UsageStatistics.FUS.EventLog.Fus;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Hyperlink;

/// <summary>
/// Created on demand and usable from any thread.
/// </summary>
[CounterUsagesCollector(Instantiation.DemandAnyThreadSafe)]
public class HyperlinkUsagesCollector : CounterUsagesCollector
{
  [NotNull] private readonly EventLogGroup myGroup;
  [NotNull] private readonly TypeEventField myHyperlinkTypeField;
  [NotNull] private readonly StringEventField myFileExtensionField;
  [NotNull] private readonly EventId2<Type, string> myHyperlinkNavigatedEvent;

  public HyperlinkUsagesCollector([NotNull] FeatureUsageLogger featureUsageLogger)
  {
    myGroup = new EventLogGroup("dotnet.hyperlinks", "Reports navigation using hyperlinks", 1, featureUsageLogger);

    myHyperlinkTypeField = EventFields.Type("type", "Hyperlink type");
    // Free-form file extensions are only accepted after checking against the
    // "dotnet_file_extension" rule.
    myFileExtensionField = EventFields.StringValidatedByCustomRule("filetype", "Filetype", "dotnet_file_extension");
    // Arguments to Log must follow this field order: type first, then file type.
    myHyperlinkNavigatedEvent = myGroup.RegisterEvent<Type, string>("navigated", "Navigated", myHyperlinkTypeField, myFileExtensionField);
  }

  public override EventLogGroup GetGroup() => myGroup;

  /// <summary>
  /// filetype may be null when the link has no associated file.
  /// </summary>
  public void LogHyperlinkNavigation(Type hyperlinkType, string? filetype) =>
    myHyperlinkNavigatedEvent.Log(hyperlinkType, filetype);
}
