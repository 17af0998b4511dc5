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
  internal class CppEnableStepIntoFilterBulbAction : BulbActionBase
  {
    private readonly CppStepIntoFilter myFilter;
    private readonly GuidIndex myIndex;
    private readonly UserFriendlySettingsLayer myLayer;

    public CppEnableStepIntoFilterBulbAction([NotNull] string text, GuidIndex index, [NotNull] CppStepIntoFilter filter, [NotNull] UserFriendlySettingsLayer layer)
    {
      Text = text;
      myIndex = index;
      myFilter = filter;
      myLayer = layer;
    }

    public override string Text { get; }

    [CanBeNull]
    protected override Action<ITextControl>? ExecutePsiTransaction(ISolution solution, IProgressIndicator progress)
    {
      // The layer helper is resolved here, at execution time, because the constructor has no
      // solution or shell context to resolve services from.
      var cache = solution.GetComponent<CppUserFriendlySettingsLayerHelper>();
      cache.SmartApplyToSettingsLayer(myLayer, ctx =>
      {
        var storage = new CppDkmDebuggerSettingsStorage(ctx);
        // A new enabled copy with the same name and pattern replaces the entry at the same index
        // in the chosen layer.
        storage.SetStepIntoFilter(myIndex, new CppStepIntoFilter(true, myFilter.Name, myFilter.Pattern));
      });
      return null;
    }
  }
}
