/*
 * A value-tracking subclass of the call-hierarchy async live tree panel that adds no behaviour and
 * passes the lifetime and descriptor straight to the base.
 */
using JetBrains.Lifetimes;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Inspections.ValueTracking
{
  internal class ValueTrackingAsyncLiveTreeModelPanel : Features.CallHierarchy.New.AsyncLiveTreeModelPanel
  {
    public ValueTrackingAsyncLiveTreeModelPanel(Lifetime lifetime, JetBrains.MelbeTra.Feature.Services.Tree.Async.AsyncLiveTreeModelBrowserDescriptor descriptor)
      : base(lifetime, descriptor)
    {
    }
  }
}
