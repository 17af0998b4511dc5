// Stand-in for the platform's frame of a tool window at the top level of the windows.
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  /// <summary>Its content, and whether it is active and visible; showing and closing are the subclass's.</summary>
  public abstract class TopLevelToolWindowFrameBase
  {
    protected TopLevelToolWindowFrameBase(Lifetime lifetime, IThreading threading)
    {
      Content = new Property<ToolWindowContent>(lifetime, "Content");
      Active = new Property<bool>(lifetime, "Active");
      Visible = new Property<bool>(lifetime, "Visible");
    }

    public IProperty<ToolWindowContent> Content { get; }

    public IProperty<bool> Active { get; }

    public IProperty<bool> Visible { get; }

    public abstract void Show(bool activate = true);

    public abstract void Close();
  }
}
