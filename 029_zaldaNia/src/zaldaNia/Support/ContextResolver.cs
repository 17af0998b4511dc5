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
  /// The result type comes first and the context type second, the reverse of Func&lt;TContext,
  /// TResult&gt;. Type arguments copied in Func order will not match.
  /// </summary>
  public delegate TResult ContextResolver<TResult, TContext>(TContext context);
}
