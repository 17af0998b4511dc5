/*
 * Carries one mouse event for a 2D view: its kind, location, the pressed and changed buttons and
 * modifier keys, a normalized wheel delta, a click count and the system's wheel scroll setting.
 * Both constructors read SystemParameters.WheelScrollLines at construction, so each instance keeps
 * the setting that held when it was made. Every value is read-only after construction.
 */
using System;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Geometry;

namespace zxGs {
  public class Mouse2DEventArgs : EventArgs {
    private readonly PointD location;
    private readonly ModifierKeys modifiers;
    private readonly WVdP buttons;
    private readonly WVdP changedButtons;
    private readonly ModifierKeys changedModifiers;
    private readonly double wheelDelta;
    private readonly int clickCount;
    private readonly bVdW eventType;
    private readonly int scrollAmount;
    private readonly GgiD scrollType;

    public Mouse2DEventArgs(bVdW eventType, PointD location, WVdP changedButtons, ModifierKeys changedModifiers, WVdP buttons, ModifierKeys modifiers) {
      this.eventType = eventType;
      // The shorter constructor is for events without wheel or click data, so both stay zero.
      this.clickCount = 0;
      this.location = location;
      this.changedButtons = changedButtons;
      this.changedModifiers = changedModifiers;
      this.buttons = buttons;
      this.modifiers = modifiers;
      this.wheelDelta = 0.0;
      // A WheelScrollLines value of -1 selects GgiD.Page with an amount of 1; any other value
      // selects GgiD.Lines with that many lines, so 3 gives Lines and 3.
      this.scrollType = (SystemParameters.WheelScrollLines == -1) ? GgiD.Page : GgiD.Lines;
      this.scrollAmount = (this.scrollType == GgiD.Page) ? 1 : SystemParameters.WheelScrollLines;
    }

    public Mouse2DEventArgs(bVdW eventType, PointD location, WVdP changedButtons, ModifierKeys changedModifiers, WVdP buttons, ModifierKeys modifiers, int wheelDelta, int clickCount) {
      this.eventType = eventType;
      this.location = location;
      this.changedButtons = changedButtons;
      this.changedModifiers = changedModifiers;
      this.buttons = buttons;
      this.modifiers = modifiers;
      // Divides by 120, the Windows step for one wheel notch, so a raw 240 gives 2.0 and -120
      // gives -1.0.
      this.wheelDelta = wheelDelta / 120.0;
      this.scrollType = (SystemParameters.WheelScrollLines == -1) ? GgiD.Page : GgiD.Lines;
      this.scrollAmount = (this.scrollType == GgiD.Page) ? 1 : SystemParameters.WheelScrollLines;
      this.clickCount = clickCount;
    }

    public bVdW GetEventType() {
      return this.eventType;
    }

    public PointD Location {
      get {
        return this.location;
      }
    }

    public int GetClickCount() {
      return this.clickCount;
    }

    public double GetWheelDelta() {
      return this.wheelDelta;
    }

    public int GetScrollAmount() {
      return this.scrollAmount;
    }

    public GgiD GetScrollType() {
      return this.scrollType;
    }

    public ModifierKeys GetChangedModifiers() {
      return this.changedModifiers;
    }

    public WVdP GetChangedButtons() {
      return this.changedButtons;
    }

    public ModifierKeys GetModifiers() {
      return this.modifiers;
    }

    public WVdP GetButtons() {
      return this.buttons;
    }

    /// <summary>
    /// Leaves out the changed buttons and modifiers and the scroll settings.
    /// </summary>
    public override string ToString() {
      return "Mouse2DEventArgs Type: " + this.GetEventType().ToString() + " Buttons pressed: " + this.GetButtons().ToString() + " Modifiers State: " + this.GetModifiers().ToString() + " Location: " + this.Location.ToString() + " WheelDelta: " + this.GetWheelDelta().ToString() + " ClickCount: " + this.GetClickCount().ToString();
    }
  }
}
