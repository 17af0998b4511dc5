using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Controls;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  public class WelcomeScreenControl : UserControl, System.Windows.Markup.IComponentConnector
  {
    private bool _contentLoaded;

    public WelcomeScreenControl()
    {
      this.InitializeComponent();
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      System.Windows.Application.LoadComponent(this, new System.Uri("/dotCover.History;component/src/welcomescreencontrol.xaml", System.UriKind.Relative));
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
    {
      this._contentLoaded = true;
    }
  }
}
