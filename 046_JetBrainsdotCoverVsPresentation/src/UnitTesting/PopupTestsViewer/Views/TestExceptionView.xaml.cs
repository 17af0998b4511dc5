/*
 * Code-behind for a view of a test exception. When the view gets a TestExceptionViewModel as its
 * data context, including one already present at construction, it runs the model's command to
 * create a stack-trace session in myStackTraceSessionHolder, if the command allows it. Measuring
 * sizes the exception text, wrapped and set in the text editor font, inside the border's
 * thickness.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.ViewModels;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.UI.Extensions;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Views
{
  [View]
  public partial class TestExceptionView : IView<TestExceptionViewModel>
  {
    public TestExceptionView()
    {
      InitializeComponent();
      DataContextChanged += OnDataContextChanged;
      // Subscribing afterwards would not report a context that already exists, so the handler is
      // called directly with it as the new value.
      if (DataContext != null) OnDataContextChanged(this, new DependencyPropertyChangedEventArgs(DataContextProperty, null, DataContext));
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
    {
      var vm = args.NewValue as TestExceptionViewModel;
      // Null or other context types are ignored; each new matching context triggers its own
      // session creation.
      if (vm == null) return;
      if (!vm.CreateStackTraceSessionCommand.CanExecute(myStackTraceSessionHolder)) return;

      vm.CreateStackTraceSessionCommand.Execute(myStackTraceSessionHolder);
    }

    protected override Size MeasureOverride(Size constraint)
    {
      var source = DataContext as TestExceptionViewModel;
      if (source == null) return Size.Empty;

      // Border thickness is subtracted on each side and clamped at zero. For example, width 300
      // with borders of 1 and 1 leaves 298.
      var rect = new Size(
        Math.Max(0, constraint.Width - myBorder.BorderThickness.Left - myBorder.BorderThickness.Right),
        Math.Max(0, constraint.Height - myBorder.BorderThickness.Top - myBorder.BorderThickness.Bottom));
      if (rect.IsEmpty) return Size.Empty;

      var font = Shell.Instance.GetComponent<ITextControlSchemeManager>().FontAttributes;
      var avalonFont = font.ToFont().AvalonFont;
      // A separate TextBlock, built just for this measurement, sizes the text rather than the
      // view's own children.
      var text = new TextBlock {Text = source.ExceptionText, TextWrapping = TextWrapping.Wrap};
      avalonFont.ApplyTo(text);
      text.Measure(rect);

      // The thickness is added back so the result also covers the border.
      return new Size(
        text.DesiredSize.Width + myBorder.BorderThickness.Left + myBorder.BorderThickness.Right,
        text.DesiredSize.Height + myBorder.BorderThickness.Top + myBorder.BorderThickness.Bottom);
    }
  }
}
