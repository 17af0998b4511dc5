// Stand-in for the platform's holder of a control that is either a WinForms control or a WPF element, as an options
// page or a tool window shows it (the host draws it).
namespace JetBrains.Application.UI.UIAutomation
{
  public class EitherControl : System.IDisposable
  {
    public EitherControl()
    {
    }

    /// <summary>Holds the control (a WinForms control or a WPF element) while the lifetime lasts.</summary>
    public EitherControl(JetBrains.Lifetimes.Lifetime lifetime, object control)
    {
      Control = control;
      lifetime.OnTermination(() => Control = null);
    }

    /// <summary>Holds the control (a WinForms control or a WPF element).</summary>
    public EitherControl(object control)
    {
      Control = control;
    }

    public object Control { get; private set; }

    /// <summary>True once it is disposed: it holds no control then.</summary>
    public bool IsDisposed { get; private set; }

    /// <summary>Disposes the WinForms control it holds, and holds none.</summary>
    public void Dispose()
    {
      (Control as System.Windows.Forms.Control)?.Dispose();
      Control = null;
      IsDisposed = true;
    }

    /// <summary>The WPF element it holds; else a content control that shows what it holds (a model of the UI
    /// automation, through the view that the IDE's registry makes for it).</summary>
    public static implicit operator System.Windows.FrameworkElement(EitherControl control) =>
      control.Control as System.Windows.FrameworkElement ?? new System.Windows.Controls.ContentControl {Content = control.Control};

    /// <summary>The WinForms control it holds; none when it holds a WPF element.</summary>
    public static implicit operator System.Windows.Forms.Control(EitherControl control) => control.Control as System.Windows.Forms.Control;
  }
}
