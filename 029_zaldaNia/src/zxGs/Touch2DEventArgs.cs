/*
 * Carries one touch event for a 2D view: its kind, location, the touch device, the current and
 * changed modifier keys and a tap count, all fixed at construction.
 */
using System;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Geometry;

namespace zxGs {
  public class Touch2DEventArgs : EventArgs {
    private readonly PointD location;
    private readonly oVMn device;
    private readonly ModifierKeys changedModifiers;
    private readonly ModifierKeys modifiers;
    private readonly int tapCount;
    private readonly vVBK eventType;

    /// <summary>
    /// The device argument is stored as given; ToString is the only member here that checks it for
    /// null.
    /// </summary>
    public Touch2DEventArgs(vVBK eventType, PointD location, [Fxfb] oVMn device, ModifierKeys changedModifiers, ModifierKeys modifiers) {
      this.eventType = eventType;
      // The shorter constructor leaves the tap count at zero.
      this.tapCount = 0;
      this.location = location;
      this.device = device;
      this.changedModifiers = changedModifiers;
      this.modifiers = modifiers;
    }

    public Touch2DEventArgs(vVBK eventType, PointD location, [Fxfb] oVMn device, ModifierKeys changedModifiers, ModifierKeys modifiers, int tapCount) {
      this.eventType = eventType;
      this.location = location;
      this.device = device;
      this.tapCount = tapCount;
      this.changedModifiers = changedModifiers;
      this.modifiers = modifiers;
    }

    public vVBK GetEventType() {
      return this.eventType;
    }

    public PointD Location {
      get {
        return this.location;
      }
    }

    [Fxfb]
    public oVMn Device {
      get {
        return this.device;
      }
    }

    public int GetTapCount() {
      return this.tapCount;
    }

    public ModifierKeys GetModifiers() {
      return this.modifiers;
    }

    public ModifierKeys GetChangedModifiers() {
      return this.changedModifiers;
    }

    public override string ToString() {
      oVMn touchDevice = this.Device;
      // A null device yields a null string, which string.Concat treats as empty, so nothing
      // follows "Device:" in the text.
      string deviceText = touchDevice != null ? touchDevice.ToString() : null;
      // Leaves out both modifier values.
      return string.Concat(new string[] {
        "Touch2DEventArgs Type: ",
        this.GetEventType().ToString(),
        " Location: ",
        this.Location.ToString(),
        " Device:",
        deviceText,
        " TapCount: ",
        this.GetTapCount().ToString()
      });
    }
  }
}
