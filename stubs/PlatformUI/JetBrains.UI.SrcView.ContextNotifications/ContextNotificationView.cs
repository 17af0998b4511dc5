// Stand-in for the platform's view of a context notification of a model type: the control that shows it (the IDE's
// notifications area shows it; not rebuilt).
using System.Windows.Controls;

namespace JetBrains.UI.SrcView.ContextNotifications
{
  public abstract class ContextNotificationView<TModel>
  {
    public abstract Control CreateControl();
  }
}
