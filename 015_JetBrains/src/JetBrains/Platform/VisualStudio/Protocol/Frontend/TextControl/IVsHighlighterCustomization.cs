/*
 * Shares customized highlighter attributes keyed by an OWORD hash. It offers a cache map, a signal
 * raised when customization changes, and a direct lookup by hash.
 */
using JetBrains.Collections.Viewable;
using JetBrains.Core;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Reflection;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util.Maths;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl
{
  [RdRpc]
  [FrontendShellComponentInterface]
  public interface IVsHighlighterCustomization
  {
    RdMap<OWORD, CustomizedHighlighterAttributes> Cache { get; }

    ISignal<Unit> CustomizationChanged { get; }

    CustomizedHighlighterAttributes GetCustomizedRegisteredHighlighterAttributes(OWORD attributeIdHash);
  }
}
