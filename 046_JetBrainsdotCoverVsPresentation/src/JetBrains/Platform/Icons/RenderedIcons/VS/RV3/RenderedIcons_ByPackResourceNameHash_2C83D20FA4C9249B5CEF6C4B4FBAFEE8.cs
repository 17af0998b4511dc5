namespace JetBrains.Platform.Icons.RenderedIcons.VS.RV3 {
    /// <summary>Resource class</summary>
    internal sealed class RenderedIcons_ByPackResourceNameHash_2C83D20FA4C9249B5CEF6C4B4FBAFEE8 {
    }
}
