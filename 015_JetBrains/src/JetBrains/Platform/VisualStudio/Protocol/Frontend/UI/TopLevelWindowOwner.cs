/*
 * Protocol extension and frame wrapper for tool windows shown in top-level frames.
 * TopLevelWindowOwner exposes the list of frame models, and VsTopLevelWindowFrameOop drives one
 * model. It sends the content title out, takes active and visible state back, and publishes a
 * native window that hosts the WPF control. Show and Close only fire the model's signals.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.Rd.Impl;
using System.Windows;
using JetBrains.Rd.Reflection;
using JetBrains.UI.CrossFramework;
using JetBrains.UI.CrossFramework.WPF;
using JetBrains.Application.UI.ToolWindowManagement;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.UI
{
  [RdExt]
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  [ZoneMarker(typeof(IMelbeTraOOPModeZone), typeof(IRdFrameworkZone))]
  public class TopLevelWindowOwner : RdExtReflectionBindableBase
  {
    /// <summary>
    /// One model per top-level frame, set up once the constructor's InitBind call runs.
    /// </summary>
    public RdList<VsToolWindowFrameOopModel> TopLevelWindowFrames { get; }

    public TopLevelWindowOwner(Lifetime lifetime, RdShell rd)
    {
      rd.InitBind(this, lifetime);
    }

  }

  /// <summary>
  /// Frame whose state lives in a VsToolWindowFrameOopModel rather than in a local window.
  /// </summary>
  public class VsTopLevelWindowFrameOop : TopLevelToolWindowFrameBase
  {
    private readonly VsToolWindowFrameOopModel myData;

    public VsTopLevelWindowFrameOop(Lifetime lifetime, IThreading threading, VsToolWindowFrameOopModel data):base(lifetime, threading)
    {
      myData = data;

      // React on Content of the windowframe
      Content.ForEachValue_NotNull(lifetime, (contentLifetime, content) =>
      {
        // Title goes from content to model, while Active and Visible come from model to frame;
        // each link ends with the content's lifetime.
        content.Title.FlowIntoRd(contentLifetime, data.Title);
        data.Active.FlowInto(contentLifetime, Active);
        data.Visible.FlowInto(contentLifetime, Visible);

        
        // React on Control of the Content
        content.Control.ForEachValue_NotNull(contentLifetime, (controlLifetime, automation) =>
        {
          // The control is wrapped in a non-focusable ContentPresenter inside an element host, so
          // its native handle can be handed to the model.
          MyElementHost host = new MyElementHost(new System.Windows.Controls.ContentPresenter { Content = automation, Focusable = false})
          {
          };

          // Each new control replaces the published window, one window per control value.
          myData.ContentWindow.Value = new Win32Window(host.Handle);
        });
      });
      
    }

    public override void Show(bool activate = true)
    {
      // Only a request is sent; the activate flag travels with the signal.
      myData.Show.Fire(activate);
    }

    public override void Close()
    {
      myData.Close.Fire(Core.Unit.Instance);
    }
    public class MyElementHost : JetElementHost
    {
      public MyElementHost(UIElement element) : base(element)
      {
      }
    }
  }

  [RdModel]
  public sealed class VsToolWindowFrameOopModel : RdReflectionBindableBase
  {
    public IViewableProperty<ToolWindowDescriptorPoco> Descriptor { get; }

    
    public IViewableProperty<string> Title { get; }

    public IViewableProperty<IWin32Window> ContentWindow { get; }

    public IViewableProperty<bool> Active { get; }
    public IViewableProperty<bool> Visible { get; }

    public JetBrains.Collections.Viewable.ISignal<bool> Show { get;  }
    public JetBrains.Collections.Viewable.ISignal<Core.Unit> Close { get; }
  }
}
