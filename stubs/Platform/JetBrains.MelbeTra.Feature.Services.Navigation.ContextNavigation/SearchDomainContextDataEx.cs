// Stand-in for the product's search domains of a data context.
using JetBrains.Application.DataContext;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation
{
  public static class SearchDomainContextDataEx
  {
    public static ISearchDomainContext GetSearchDomainContext(this IDataContext context) => new DefaultSearchDomainContext(context);
  }
}
