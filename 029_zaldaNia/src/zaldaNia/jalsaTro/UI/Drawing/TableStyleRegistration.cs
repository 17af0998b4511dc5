/*
 * Registers a factory with the service locator that wraps an ITable in a new TableNodeStyle.
 */
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  internal static class TableStyleRegistration
  {
    internal static void Register(ServiceLocator serviceLocator)
    {
      serviceLocator.AddFactoryMethod(CreateTableNodeStyle);
    }

    private static INodeStyle CreateTableNodeStyle(ITable tableProvider)
    {
      return new TableNodeStyle(tableProvider);
    }
  }
}
