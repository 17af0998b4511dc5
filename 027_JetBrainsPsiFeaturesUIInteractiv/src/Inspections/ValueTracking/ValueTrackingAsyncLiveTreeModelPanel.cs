using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ThemedIcons;
using JetBrains.Application.UI.TreeModel;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.MelbeTra.Feature.Services.Tree.Controls;
using JetBrains.MelbeTra.Feature.Services.Tree.TreeModels.Components;
using JetBrains.MelbeTra.Features.Inspections.Properties;
using JetBrains.MelbeTra.Features.Inspections.ValueTracking;
using JetBrains.MelbeTra.Features.Inspections.ValueTracking.Impl;
using JetBrains.MelbeTra.Features.Inspections.ValueTracking.Presentation;
using JetBrains.MelbeTra.Features.Inspections.ValueTracking.Settings;
using JetBrains.MelbeTra.Features.Intellisense.CodeCompletion.TemplateCompletion;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resx;
using JetBrains.UI.Icons;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Inspections.ValueTracking
{
  /// <summary>
  /// Adds nothing to the call hierarchy panel yet; it only gives the value-tracking view its own
  /// panel type to build on.
  /// </summary>
  internal class ValueTrackingAsyncLiveTreeModelPanel : Features.CallHierarchy.New.AsyncLiveTreeModelPanel
  {
    /// <summary>
    /// The lifetime and descriptor go straight to the base panel, which owns them.
    /// </summary>
    public ValueTrackingAsyncLiveTreeModelPanel(Lifetime lifetime, JetBrains.MelbeTra.Feature.Services.Tree.Async.AsyncLiveTreeModelBrowserDescriptor descriptor)
      : base(lifetime, descriptor)
    {
    }
  }
}
