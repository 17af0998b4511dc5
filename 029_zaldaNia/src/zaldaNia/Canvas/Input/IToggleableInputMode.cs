using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// Controller can only be set, so a mode cannot hand back the controller it was given.
  /// PreferredCursor may be null.
  /// </summary>
  public interface IToggleableInputMode : IInputMode
  {
      bool Enabled { get; set; }
      [CanBeNull]
      Cursor PreferredCursor { get; }
      MutexController Controller { set; }
  }
}
