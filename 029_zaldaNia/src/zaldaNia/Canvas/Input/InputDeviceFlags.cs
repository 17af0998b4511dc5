/*
 * Device choice flags: none, mouse, touch, or both, where Always is the mouse and touch bits
 * combined.
 */
namespace zaldaNia.Canvas.Input{using System;
[Flags]public enum InputDeviceFlags{Never=0,Mouse=1,Touch=2,Always=Mouse|Touch}}
