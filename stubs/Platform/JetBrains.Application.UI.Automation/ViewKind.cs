// Stand-in for the platform's kinds of views in the IDE's view registry.
namespace JetBrains.Application.UI.Automation
{
  public enum ViewKind
  {
    Default,
    NonReactive,
    Item,
    List,
    Pane,
    PopupWindow,
    ReadOnly,
    SingleView,
    Window,
    Rich,
    Panel,
    Code,
    Presentation,
    InView,
    MainView,
    Overlay,
    PictureView,
    SettingsPage,
    Document,
    ChildView,
    Embedded,
    Self,
    WindowlessControl,
    MultipleInstance,
    Popup,
    Class,
    Content,
    ToolWindow,
    Generic,
    ScrollContent,
    Internal,
    Custom,
    /// <summary>A view shown in a tool bar or status bar.</summary>
    ToolBar
  }
}
