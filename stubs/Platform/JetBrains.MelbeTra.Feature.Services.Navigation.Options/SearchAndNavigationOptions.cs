// Stand-in for the navigation engine's accessors of the search and navigation settings.
using System;
using System.Linq.Expressions;
using JetBrains.MelbeTra.Feature.Services.Navigation.Settings;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Options
{
  public static class SearchAndNavigationOptions
  {
    public static readonly Expression<Func<SearchAndNavigationSettings, bool>> EnableGotoEverything = key => key.EnableGotoEverything;
  }
}
