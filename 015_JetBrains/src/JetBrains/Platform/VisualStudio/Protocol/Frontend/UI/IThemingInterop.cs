/*
 * Exposes the current color theme as a single observable property, so subscribers can react when
 * the theme value changes.
 */
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Collections.Viewable;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.UI
{
  [RdRpc]
  [FrontendShellComponentInterface]
  public interface IThemingInterop
  {
    IViewableProperty<ColorTheme> CurrentColorTheme { get; }
  }
}
