// Stand-in for the platform's reading of the configurations of the running products: the product runs in its public
// mode here, never in the internal mode of the maker's own builds.
using JetBrains.Application.Environment.RunsProducts;

namespace JetBrains.Application.Environment.Helpers
{
  public static class ProductConfigurationsEx
  {
    public static bool IsInternalMode(this ProductConfigurations configurations) => false;
  }
}
