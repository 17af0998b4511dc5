// Stand-in for the platform's factory of the validation's control listeners: the providers registered, asked in order.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace JetBrains.UI.Validation
{
  public static class ControlListenerFactory
  {
    private static readonly List<IControlListenerProvider> ourProviders = new List<IControlListenerProvider>();

    public static void RegisterProvider(IControlListenerProvider provider)
    {
      lock (ourProviders)
        ourProviders.Add(provider);
    }

    /// <summary>The listener of the first provider available for the control; null when none is.</summary>
    public static IControlListener CreateListener(Control control)
    {
      lock (ourProviders)
        return ourProviders.FirstOrDefault(provider => provider.IsAvailable(control))?.CreateListener(control);
    }
  }
}
