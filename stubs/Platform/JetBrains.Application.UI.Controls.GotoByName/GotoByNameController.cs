// Stand-in for the platform's controller of a go-to popup: the model it fills, for the lifetime of the popup.
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Controls.GotoByName
{
  public class GotoByNameController
  {
    public GotoByNameController(Lifetime lifetime, GotoByNameModel model, IShellLocks locks)
    {
      Lifetime = lifetime;
      Model = model;
      Locks = locks;
    }

    public Lifetime Lifetime { get; }

    public GotoByNameModel Model { get; }

    public IShellLocks Locks { get; }
  }
}
