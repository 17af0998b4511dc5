using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Collections;
using System.Xml.Linq;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Support
{
  /// <summary>
  /// This is IDisposable as well as having Cancel and End, so it can be scoped with a using
  /// block. Call End or Cancel explicitly to choose the outcome.
  /// </summary>
  public interface ITransaction : IDisposable
  {
      void Cancel();
      void End();
  }
}
