/*
 * Checks that the reset component clears the current frame's text control once a different
 * document window becomes active, and keeps it while the control's own frame is active. Activation
 * is observable through the docking manager: showing a window writes its ActiveWindow property,
 * and the component reacts to that value.
 */
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Standalone.TabWell.StdApplicationUI.Docking;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using NUnit.Framework;

namespace JetBrains.Standalone.TextControl.TextControl.Tests
{
  public class FrameSwitchTests
  {
    private class DockingManager : ITabWellDockingManager
    {
      /// <summary>
      /// ShowWindow is the only member that writes this property, so it changes only when a window
      /// is shown.
      /// </summary>
      public IProperty<FramedWindowBase> ActiveWindow { get; } = new Property<FramedWindowBase>("ActiveWindow");
      public FramedDocumentWindow CreateDocumentWindow(Lifetime lifetime, string title, string fileName) => new FramedDocumentWindow();
      /// <summary>
      /// Tool windows are not needed here, so none is made.
      /// </summary>
      public FramedToolWindow CreateToolWindow(Lifetime lifetime, ToolWindowDescriptor descriptor) => null;
      public void ShowWindow(FramedWindowBase framedWindow, bool focus) => ActiveWindow.Value = framedWindow;
      public void CloseWindow(FramedWindowBase framedWindow) { }
    }

    [Test]
    public void TheCurrentFrameTextControlIsClearedWhenAnotherFrameIsActivated()
    {
      var docking = new DockingManager();
      var properties = new TextControlProperties();
      var own = docking.CreateDocumentWindow(Lifetime.Eternal, "a.cs", "a.cs");
      var other = docking.CreateDocumentWindow(Lifetime.Eternal, "b.cs", "b.cs");
      // The text control belongs to the first window's frame through its window model, and that
      // frame is the one an activation is compared with.
      var textControl = new TextControlImpl(new RunningTextControls(), new WindowModelImpl {Frame = own.Frame});
      // The instance is not kept; it is built for its effect on the properties, and that effect
      // lasts for the eternal lifetime.
      new ActiProResetCurrentFrameTextControlWhenSwitchingFrames(Lifetime.Eternal, properties, new ShellLocks(), docking);
      properties.CurrentFrameTextControl.Value = textControl;

      // Activating the control's own frame leaves the value unchanged.
      docking.ShowWindow(own, true);
      Assert.That(properties.CurrentFrameTextControl.Value, Is.SameAs(textControl));

      docking.ShowWindow(other, true);
      Assert.That(properties.CurrentFrameTextControl.Value, Is.Null);
    }
  }
}
