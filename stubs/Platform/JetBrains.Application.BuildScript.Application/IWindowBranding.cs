// Stand-in for the platform's branding of the product's windows: the product's name as the user sees it.
namespace JetBrains.Application.BuildScript.Application
{
  public interface IWindowBranding
  {
    string ProductDisplayName { get; }

    /// <summary>The icon of the product's windows; none where the host has no icon.</summary>
    JetBrains.DataFlow.IProperty<System.Drawing.Icon> WindowIcon { get; }

    /// <summary>A window's caption with the product's name.</summary>
    string MakeWindowCaption(string caption);
  }
}
