// Stand-in for the platform's automation that keeps a window's place and size in the settings under an id, for as long
// as its lifetime lasts; here the places are kept for the session (the settings' storage is the host's).
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Settings
{
  public class SaveWindowPositionAutomation
  {
    private static readonly Dictionary<string, Rect> ourSaved = new Dictionary<string, Rect>();

    public SaveWindowPositionAutomation(Lifetime lifetime, string id, IWin32Window owner, ISettingsStore settingsStore)
    {
      OuterLifetime = lifetime;
      Id = id;
    }

    public Lifetime OuterLifetime { get; }

    public string Id { get; }

    internal bool TryGetSaved(out Rect rect)
    {
      lock (ourSaved)
        return ourSaved.TryGetValue(Id, out rect);
    }

    internal void Save(Rect rect)
    {
      lock (ourSaved)
        ourSaved[Id] = rect;
    }
  }
}
