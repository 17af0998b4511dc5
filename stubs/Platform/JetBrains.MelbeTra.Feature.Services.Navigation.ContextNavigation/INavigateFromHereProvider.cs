// Stand-in for the platform's provider of navigations from a place in the code.
using System.Collections.Generic;
using JetBrains.Application.DataContext;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation
{
  public interface INavigateFromHereProvider
  {
    /// <summary>The navigations that the context allows; none when it allows none.</summary>
    IEnumerable<ContextNavigation> CreateWorkflow(IDataContext dataContext);
  }
}
