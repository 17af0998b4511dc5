using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JetBrains.Application.Icons;
using JetBrains.IDE.UI;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls.Utils
{
  /// <summary>
  /// Helpers of the views of the UI automation's controls: a model's size in pixels, whether a view is in a dialog, the
  /// registration of a view under its model's id, the validation icon beside a text box and the look of its validation.
  /// </summary>
  public static class ControlUtils
  {
    /// <summary>The width and height in pixels; -1 for a dimension that is not set.</summary>
    public static (float width, float height) GetSize(BeControlSize size) =>
      size == null ? (-1f, -1f) : (size.Width, size.Height);

    /// <summary>Whether the element is shown in a dialog (a window other than the application's main one).</summary>
    public static bool IsInDialog(DependencyObject element) =>
      Window.GetWindow(element) is Window window && window != System.Windows.Application.Current?.MainWindow;

    /// <summary>Registers the view under its model's id, for the UI automation to find it.</summary>
    public static void RegisterControl(FrameworkElement element) => element.RegisterName();

    public static void RegisterName(this FrameworkElement element)
    {
      var model = element.DataContext;
      var id = (model as BeTextBox)?.ControlId.Maybe.ValueOrDefault ?? model?.GetType().Name;
      if (id != null)
        AutomationProperties.SetAutomationId(element, id);
    }

    /// <summary>
    /// Replaces the validation icon beside the element: the current one goes, and the icon is shown when asked and there
    /// is one. Gives the adorner shown, or null.
    /// </summary>
    public static Adorner SetAdorner(bool show, UIElement element, object icon, IThemedIconManager iconManager, Adorner current)
    {
      var layer = AdornerLayer.GetAdornerLayer(element);
      if (current != null)
        layer?.Remove(current);
      if (!show || icon == null || layer == null)
        return null;
      var adorner = new IconAdorner(element, ImageOf(icon, iconManager));
      layer.Add(adorner);
      return adorner;
    }

    /// <summary>Shows the result of a validation on the text box: its message as a tooltip, and for the border style its
    /// state as the border's colour.</summary>
    public static void Validate(Control control, Rider.Model.UIAutomation.ValidationResult result, ValidationStyle style)
    {
      if (result == null) return;
      control.ToolTip = string.IsNullOrEmpty(result.ResultMessage) ? null : result.ResultMessage;
      if (style == ValidationStyle.Border && BrushOf(result.State) is Brush brush)
        control.BorderBrush = brush;
    }

    /// <summary>Follows the model's validation on the text box while the view is loaded: the state's colour on its
    /// border (the default brush when valid) and the message as its tooltip.</summary>
    public static void InitValidation(this FrameworkElement view, BeControlWithValidation model, Brush defaultBrush, TextBox textBox)
    {
      if (model == null) return;
      var definition = new LifetimeDefinition();
      view.Unloaded += (sender, args) => definition.Terminate();
      model.ValidationResult.Advise(definition.Lifetime, result =>
      {
        if (result == null) return;
        textBox.BorderBrush = BrushOf(result.State) ?? defaultBrush;
        textBox.ToolTip = string.IsNullOrEmpty(result.ResultMessage) ? null : result.ResultMessage;
      });
    }

    private static Brush BrushOf(ValidationStates state)
    {
      switch (state)
      {
        case ValidationStates.Error:
          return Brushes.Red;
        case ValidationStates.Warning:
          return Brushes.Orange;
        default:
          return null;
      }
    }

    private static ImageSource ImageOf(object icon, IThemedIconManager iconManager)
    {
      var iconId = (icon as IconHostBase.IconLocalStub)?.IconId;
      var bitmap = iconId == null ? null : iconManager?.Icons[iconId].CurrentGdipBitmapNotSure();
      if (bitmap == null) return null;
      using (var stream = new System.IO.MemoryStream())
      {
        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        stream.Position = 0;
        return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
      }
    }

    /// <summary>An icon drawn inside the right edge of the element.</summary>
    private sealed class IconAdorner : Adorner
    {
      private readonly ImageSource myImage;

      public IconAdorner(UIElement element, ImageSource image) : base(element)
      {
        myImage = image;
        IsHitTestVisible = false;
      }

      protected override void OnRender(DrawingContext drawingContext)
      {
        if (myImage == null) return;
        var size = AdornedElement.RenderSize;
        var side = System.Math.Min(16, size.Height);
        drawingContext.DrawImage(myImage, new Rect(size.Width - side - 2, (size.Height - side) / 2, side, side));
      }
    }
  }
}
