/*
 * Draws the snap-to-grid indicator as a ContentControl, styled by the SnapToGridKey resource, on a
 * Canvas and centered on the snapped location. CreateVisual builds the canvas and UpdateVisual
 * reuses it. Both call Configure to size the control from the grid spacing and the current zoom.
 */
#pragma warning disable
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;



namespace zaldaNia.Controls.Input
{
	internal class GridSnapVisualCreator<T> : IVisualCreator
	{
		private readonly IGridSnapInfo<T> gridInfo;
		private PointD location;
		/// <summary>
		/// Smallest side length, in view units, that the indicator must exceed. Configure scales
		/// one cell span by a whole-number factor until it does.
		/// </summary>
		private double minimumViewSize = 80;

		public GridSnapVisualCreator(IGridSnapInfo<T> gridInfo, PointD location)
		{
			this.gridInfo = gridInfo;
			this.location = location;
		}

		public System.Windows.Media.Visual CreateVisual(IRenderContext context)
		{
			var result = new Canvas();
			var snapLineLayer = context.CanvasControl.LookupResource(SnapLine.SnapToGridKey) as Style;
			var realSnapLineVisual = new ContentControl();
			Configure(realSnapLineVisual, context);
			realSnapLineVisual.Style = snapLineLayer;
			result.Children.Add(realSnapLineVisual);
			// Configure positions the control in view coordinates, so the canvas takes the context's
			// ViewTransform.
			result.RenderTransform = context.ViewTransform;
			return result;
		}

		private void Configure(ContentControl resultControl, IRenderContext context)
		{
			var topLeft = context.WorldToView(new PointD(location.X - gridInfo.GetHorizontalSpacing(), location.Y - gridInfo.GetVerticalSpacing()));
			var bottomRight = context.WorldToView(new PointD(location.X + gridInfo.GetHorizontalSpacing(), location.Y + gridInfo.GetVerticalSpacing()));
			var width = bottomRight.X - topLeft.X;
			var height = bottomRight.Y - topLeft.Y;
			var perpendicularPreferredMinimumSize = Math.Min(width, height);
			// The span covers one spacing on each side of location and is then grown and
			// re-centered. For a 20x20 view span the factor is 1 + (int)(80/20) = 5, so the
			// control is 100x100 and its left edge sits 4*20/2 = 40 left of topLeft.
			var factor = 1 + (int)(minimumViewSize / perpendicularPreferredMinimumSize);
			resultControl.Width = factor*width;
			resultControl.Height = factor*height;
			System.Windows.Controls.Canvas.SetLeft(resultControl, topLeft.X - (factor-1)*width/2);
			System.Windows.Controls.Canvas.SetTop(resultControl, topLeft.Y - (factor -1)*height/2);
		}

		public System.Windows.Media.Visual UpdateVisual(IRenderContext context, System.Windows.Media.Visual oldVisual)
		{
			var result = oldVisual as Canvas;
			if (result == null || result.Children.Count == 0)
			{
				return CreateVisual(context);
			}
			// Only the first child's size and position are recomputed; the style set in
			// CreateVisual is kept.
			if (result.Children[0] is ContentControl)
			{
				Configure(result.Children[0] as ContentControl, context);
				return result;
			}
			return CreateVisual(context);
		}
	}
}
