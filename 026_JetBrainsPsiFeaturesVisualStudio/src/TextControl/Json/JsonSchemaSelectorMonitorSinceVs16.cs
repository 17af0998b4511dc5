/*
 * Extends the JSON schema selector monitor to also recognize the VS16 schema dropdown control. A
 * type counts as the dropdown if its short name contains the JsonDropdownShortTypeName text, or if
 * the base check accepts it. The zone marker ties this namespace to ILanguageJavaScriptZone.
 */
using System;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.SinceVs12.TextControl.Json;
using JetBrains.MelbeTra.Psi.JavaScript;
using JetBrains.MelbeTra.Psi.JavaScript.Services.Json;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Util;
using Microsoft.VisualStudio.Editor;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.TextControl.Json
{
  [SolutionComponent]
  public class JsonSchemaSelectorMonitorSinceVs16 : JsonSchemaSelectorMonitor
  {
    private const string JsonDropdownShortTypeName = "JsonSchemaDropdown";

    public JsonSchemaSelectorMonitorSinceVs16(TextControlManager textControlManager, Lifetime lifetime,
      Lazy<IVsEditorAdaptersFactoryService> vsEditorAdaptersFactoryService, ISolution solution,
      IJsonSchemaManager schemaManager, IShellLocks locks, MapTextControlIdsToTextViews mapTextControlIdsToTextViews)
      : base(textControlManager, lifetime, vsEditorAdaptersFactoryService, solution, schemaManager, locks,
        mapTextControlIdsToTextViews)
    {
    }

    /// <summary>
    /// Uses a case-sensitive substring test on Type.Name, which has no namespace, so
    /// "JsonSchemaDropdownControl" matches. The base check runs only when that test fails.
    /// </summary>
    protected override bool IsJsonDropdownType(Type type) =>
      type.Name.Contains(JsonDropdownShortTypeName) || base.IsJsonDropdownType(type);
  }

  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageJavaScriptZone>
  {
  }
}
