/*
 * Feature view that customizes an action bar within a lifetime, with an integer priority among
 * such views.
 */
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface
{
  public interface IActionBarCustomizingView : IFeatureView
  { 
    void CustomizeActionBar(IActionBar actionBar, Lifetime lifetime);
    int ActionBarCustomizingPriority { get; }
  }
}
