using System;
using System.Windows.Controls;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LiveTemplates.Scope
{
  /// <summary>
  /// The WPF base of a scope point's options UI, written from its callers (038's and 063's scope configs): the
  /// derived view emits the point it edits as its controls change and once more when the host is done with it.
  /// </summary>
  public abstract class ScopeOptionsUIBase : UserControl, IScopeOptionsUIBase
  {
    public event Action<ITemplateScopePoint> NewScopePoint;

    public abstract void Done();

    protected void InvokeNewScopePoint(ITemplateScopePoint point)
    {
      NewScopePoint?.Invoke(point);
    }
  }
}
