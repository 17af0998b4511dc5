/*
 * WPF toolbar view that renders an animated icon view model into a Grid and rebuilds its children
 * whenever the model's Icon changes. The main icon and each decorator are stacked in the same
 * cell, so decorators draw over it. A single shared, endlessly running rotation transform is
 * applied to the main icon when the icon says it rotates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels.AnimatedIcon;
using JetBrains.UI.SrcView.Automation;
using JetBrains.Util.Special;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.Views.AnimatedIcon
{
  [View(ViewKind.ToolBar)]
  public class AnimatedIconView : ViewControl<AnimatedIconViewModel>
  {
    /// <summary>
    /// Built once per class and shared by every view instance. It turns from 0 to 360 degrees every
    /// 1.5 seconds without end, so all rotating icons spin in step.
    /// </summary>
    private static readonly Transform ourAnimatedRotationTransform = new RotateTransform().With(tr =>
      tr.BeginAnimation(RotateTransform.AngleProperty, new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(1.5))) { RepeatBehavior = RepeatBehavior.Forever }
        ));

    protected override UIElement OnRenderView(Lifetime lifetime, AnimatedIconViewModel viewModel)
    {
      var grid = new Grid();

      viewModel.Icon.Change.Advise_NewNotNull(lifetime, args =>
      {
        var icon = args.New;
        // Each new icon replaces all previous presenters instead of adding to them.
        grid.Children.Clear();

        // An origin of (0.5, 0.5) makes the rotation pivot on the icon's center rather than its
        // top-left corner.
        var mainIconPresenter = new ContentPresenter
        {
          RenderTransformOrigin = new Point(0.5, 0.5),
          Content = icon.MainIcon,
          RenderTransform = icon.MainIconRotates ? ourAnimatedRotationTransform : null
        };

        grid.Children.Add(mainIconPresenter);

        // Decorators are added after the main icon with no row or column set, so each one overlays
        // it in the single cell, and later decorators draw on top of earlier ones.
        foreach (var decorator in icon.DecoratorIcons)
        {
          var decoratorPresenter = new ContentPresenter
          {
            Content = decorator
          };

          grid.Children.Add(decoratorPresenter);
        }
      });

      return grid;
    }
  }
}
