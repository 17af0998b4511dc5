/*
 * Adds a bindable IsMouseDown flag to a hyperlink, for example to drive a pressed-state brush. It
 * is set when the left button goes down on the link and cleared when it comes up, after the base
 * handling runs each time.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace JetBrains.dotCover.Interactive.Presentation.Controls.Notifications
{
  internal class NotificationLabelHyperlink : Hyperlink
  {
    public NotificationLabelHyperlink(Inline childInline) : base(childInline)
    {
    }

    public bool IsMouseDown
    {
      get => (bool)GetValue(IsMouseDownProperty);
      // Private setter: only the two mouse overrides below change this flag.
      private set => SetValue(IsMouseDownProperty, value);
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonDown(e);
      IsMouseDown = true;
    }

    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonUp(e);
      IsMouseDown = false;
    }

    public static readonly DependencyProperty IsMouseDownProperty =
      DependencyProperty.Register("IsMouseDown", typeof(bool), typeof(NotificationLabelHyperlink));
  }
}
