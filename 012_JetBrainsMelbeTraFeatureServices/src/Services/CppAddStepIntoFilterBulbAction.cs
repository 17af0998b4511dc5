#nullable enable

using System;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Application.Settings;
using JetBrains.Application.Settings.UserInterface;
using JetBrains.Application.UI.Controls.BulbMenu.Anchors;
using JetBrains.Diagnostics;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Bulbs;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings;
using JetBrains.MelbeTra.Feature.Services.Intentions;
using JetBrains.TextControl;

// MelbeTra disable once CheckNamespace
namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Services
{
  // This class is "interesting" because it's instantiated `new` without Shell instance context.
  // This means it's not allowed to use services and we have to defer resolving it until absolutely necessary.
  internal class CppAddStepIntoFilterBulbAction : BulbActionBase
  {
    private readonly CppStepIntoFilter myFilter;
    private readonly UserFriendlySettingsLayer myLayer;

    public CppAddStepIntoFilterBulbAction([NotNull] string text, [NotNull] CppStepIntoFilter filter, [NotNull] UserFriendlySettingsLayer layer)
    {
      Text = text;
      myFilter = filter;
      myLayer = layer;
    }

    public override string Text { get; }

    [CanBeNull]
    protected override Action<ITextControl>? ExecutePsiTransaction(ISolution solution, IProgressIndicator progress)
    {
      var cache = solution.GetComponent<CppUserFriendlySettingsLayerHelper>();
      // The layer helper is resolved here, at execution time, because the constructor has no
      // solution or shell context to resolve services from.
      cache.SmartApplyToSettingsLayer(myLayer, ctx =>
      {
        // The storage wraps the per-layer context, so the filter is added only to the chosen
        // layer.
        var storage = new CppDkmDebuggerSettingsStorage(ctx);
        storage.AddStepIntoFilter(myFilter);
      });
      // Returning null means no follow-up action runs on the text control.
      return null;
    }
  }
}
