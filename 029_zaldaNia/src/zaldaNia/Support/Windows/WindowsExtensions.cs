namespace zaldaNia.Support.Windows
{
    #region Using directives

    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;

    using zaldaNia.Canvas;
    using zaldaNia.Support.Annotations;

    #endregion

    public static class WindowsExtensions
	{
		/// <summary>
		/// Each property is written only when it differs, which avoids needless dependency-property
		/// changes and re-layout. A null pen removes only the stroke brush.
		/// </summary>
		public static void ApplyPen(this Shape shape, Pen pen)
		{
			if (pen == null)
			{
				if (shape.Stroke != null)
				{
					shape.Stroke = null;
				}
			}
			else
			{
				// A pen without a brush clears the stroke.
				if (pen.Brush == null)
				{
					shape.Stroke = null;
				}
				else
				{
					if (shape.Stroke != pen.Brush)
					{
						shape.Stroke = pen.Brush;
					}
				}
				if (pen.DashStyle == null)
				{
					if (shape.StrokeDashArray != null && shape.StrokeDashArray.Count > 0)
					{
						shape.StrokeDashArray.Clear();
					}
				}
				else
				{
					if (pen.DashStyle.Dashes == null)
					{
						if (shape.StrokeDashArray != null)
						{
							shape.StrokeDashArray.Clear();
						}
					}
					else
					{
						bool equals = true;
						// Compares the dash arrays element by element. A different count always
						// counts as a change.
						if (shape.StrokeDashArray != null && shape.StrokeDashArray.Count == pen.DashStyle.Dashes.Count)
						{
							for (int i = 0; i < pen.DashStyle.Dashes.Count; i++)
							{
								if (shape.StrokeDashArray[i] != pen.DashStyle.Dashes[i])
								{
									equals = false;
									break;
								}
							}
						}
						else
						{
							equals = false;
						}

						if (!equals)
						{
							// Assigns a new collection instead of changing the existing one in
							// place, since that one may be shared or frozen.
							shape.StrokeDashArray = new DoubleCollection();
							foreach (double d in pen.DashStyle.Dashes)
							{
								shape.StrokeDashArray.Add(d);
							}
						}
					}
					if (shape.StrokeDashCap != pen.DashCap)
					{
						shape.StrokeDashCap = pen.DashCap;
					}
					// Dash cap and offset are copied only when the pen has a dash style, so the
					// shape keeps its previous values otherwise.
					if (shape.StrokeDashOffset != pen.DashStyle.Offset)
					{
						shape.StrokeDashOffset = pen.DashStyle.Offset;
					}
				}
				if (shape.StrokeEndLineCap != pen.EndLineCap)
				{
					shape.StrokeEndLineCap = pen.EndLineCap;
				}
				if (shape.StrokeStartLineCap != pen.StartLineCap)
				{
					shape.StrokeStartLineCap = pen.StartLineCap;
				}
				if (shape.StrokeLineJoin != pen.LineJoin)
				{
					shape.StrokeLineJoin = pen.LineJoin;
				}
				if (shape.StrokeMiterLimit != pen.MiterLimit)
				{
					shape.StrokeMiterLimit = pen.MiterLimit;
				}
				if (shape.StrokeThickness != pen.Thickness)
				{
					shape.StrokeThickness = pen.Thickness;
				}
			}
		}

        /// <summary>
        /// Sets the bounds of the element to the given rectangle.
        /// </summary>
        /// <param name="element">The element to arrange.</param>
        /// <param name="rect">The rectangle to use as bounds</param>
        public static void SetBounds(this UIElement element, Rect rect)
        {
            zaldaNia.Canvas.CanvasControl.SetElementBounds(element, rect);
        }

        /// <summary>
        /// Sets the given information as user data on this visual element.
        /// </summary>
        /// <param name="element">The visual element that is supposed to receive the renderer or visual creator.</param>
        /// <param name="data">The information that should be registered on the element.</param>
        /// <returns>The information on the visual. More exactly this returns the parameter the method was invoked with.</returns>
        /// <seealso cref="GetData{T}"/>
        public static T SetData<T>(this Visual element, T data)
        {
            CanvasControl.SetData(element, data);
            return data;
        }


        /// <summary>
        /// Returns the information of supplied type on this visual element.
        /// </summary>
        /// <seealso cref="SetData{T}"/>
        public static T GetData<T>(this Visual element)
        {
            object userData = CanvasControl.GetData(element);
            // Returns default(T) when the data is missing or of another type, so a wrong type is
            // never thrown.
            return userData is T ? (T)userData : default(T);
        }

        /// <summary>
        /// Sets the flag on this visual and on every descendant visual, depth first.
        /// </summary>
        internal static void SetPressAndHoldEnabled([NotNull]this Visual element, bool b)
        {
            Stylus.SetIsPressAndHoldEnabled(element, b);
            int childrenCount = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < childrenCount; i++)
            {
                var visual = VisualTreeHelper.GetChild(element, i) as Visual;
                if (visual != null)
                {
                    visual.SetPressAndHoldEnabled(b);
                }
            }
        }

    }
}
