// Stand-in for the navigation engine's initializer of a go-to popup's controller from the context it opens in (an
// engine, not rebuilt; extensions give them).
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Controls.GotoByName;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers
{
  public interface IGotoControllerInitializer
  {
    void Initialize(IDataContext context, GotoByNameController controller);
  }
}
