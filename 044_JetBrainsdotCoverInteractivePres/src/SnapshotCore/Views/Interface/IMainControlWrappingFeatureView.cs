/*
 * Feature view that wraps the main control in another element, with an integer priority among
 * wrappers.
 */
using System.Windows;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface
{
  public interface IMainControlWrappingFeatureView : IFeatureView
  {
    UIElement WrapMainControl(UIElement control);
    
    int MainControlWrappingPriority { get; }
  }
}
