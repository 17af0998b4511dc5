namespace zaldaNia.Canvas.Drawing
{
    using System.Windows;
    using System.Windows.Media;
    using zaldaNia.Canvas.Geometry;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Support.Annotations;
    using IPoint = zaldaNia.Canvas.Geometry.IPoint;

    /// <summary>
    /// Default implementation of an image decorator.
    /// </summary>
    public abstract class ImageItem : IPaintable, IBoundsProvider, IHitTestable, IBoxHitTester, IVisibilityTest
    {
        /// <summary>
        /// Gets or sets the image for the decorator
        /// </summary>
        public ImageSource Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
            }
        }

        /// <summary>
        /// Constructor for subclasses only
        /// </summary>
        /// <param name="image">the image to paint</param>
        protected ImageItem(ImageSource image)
        {
            this.image = image;
        }

        protected ImageSource image;

        public abstract bool IsVisible(RectD clip, CanvasContext ctx);
        public abstract void Paint(DrawingContext g, IPaintContext ctx);
        public abstract bool IsInBox(RectD box, CanvasContext ctx);
        public abstract RectD GetBounds(CanvasContext ctx);
        public abstract bool IsHit(PointD p, CanvasContext ctx);

        /// <summary>
        /// Creates a new instance of an image decoration that uses world coordinates.
        /// </summary>
        /// <param name="image">the image to use</param>
        /// <param name="position">the top left corner</param>
        /// <param name="size">the dimension of the image</param>
        /// <returns>a new instance of an image decorator that uses world coordinates</returns>
        public static ImageItem Create(ImageSource image, IPoint position, ISize size)
        {
            return new SizedImageItem(image, position, size);
        }


        /// <summary>
        /// Creates a new instance of an image decoration that uses natural size and location coordinates.
        /// </summary>
        /// <param name="image">the image to use</param>
        /// <param name="location">the coordinates of the top left corner</param>
        /// <returns>a new instance of an image decorator that uses natural size</returns>
        [NotNull]
        public static ImageItem Create([NotNull] ImageSource image, IPoint location)
        {
            return new PositionedImageItem(image, location);
        }

        /// <summary>
        /// Creates a new instance of an image decoration that uses natural size.
        /// </summary>
        /// <param name="image">the image to use</param>
        /// <param name="position">the coordinates of the top left corner</param>
        /// <returns>a new instance of an image decorator that uses natural size</returns>
        [NotNull]
        public static ImageItem Create([NotNull] ImageSource image, PointD position)
        {
            return new PositionedImageItem(image, position.ToPointValue());
        }


        /// <summary>
        /// Creates a new instance of an image decoration that uses natural size.
        /// </summary>
        /// <param name="image">the image to use</param>
        /// <param name="x">the x coordinate of the position</param>
        /// <param name="y">the y coordinate of the position</param>
        /// <returns>a new instance of an image decorator that uses natural size</returns>
        [NotNull]
        public static ImageItem Create(ImageSource image, double x, double y)
        {
            return new PositionedImageItem(image, zaldaNia.Canvas.Geometry.Point.Create(x, y));
        }

        /// <summary>
        /// Concrete implementation of an <see cref="ImageItem"/> using world coordinates.
        /// </summary>
        private class SizedImageItem : ImageItem
        {
            public SizedImageItem(ImageSource image, IPoint position, ISize size) : base(image)
            {
                this.position = position;
                this.size = size;
            }

            IPoint position;
            ISize size;

            public override void Paint(DrawingContext g, IPaintContext ctx)
            {
                // A null image paints nothing and yields empty bounds, but IsHit below still tests
                // the rectangle.
                if (image != null)
                {
                    g.DrawImage(image, new Rect(position.X, position.Y, size.Width, size.Height));
                }
            }

            public override RectD GetBounds(CanvasContext ctx)
            {
                if (image == null)
                {
                    return RectD.Empty;
                }
                return new RectD(position.X, position.Y, size.Width, size.Height);
            }

            public override bool IsHit(PointD p, CanvasContext ctx)
            {
                // This test does not check whether the image is null, unlike the other tests.
                return new RectD(position.X, position.Y, size.Width, size.Height).Contains(p);
            }

            public override bool IsInBox(RectD box, CanvasContext ctx)
            {
                return image != null && box.Intersects(new RectD(position.X, position.Y, size.Width, size.Height));
            }

            public override bool IsVisible(RectD clip, CanvasContext ctx)
            {
                return image != null && clip.Intersects(new RectD(position.X, position.Y, size.Width, size.Height));
            }
        }

        private class PositionedImageItem : ImageItem
        {
            public PositionedImageItem(ImageSource image, IPoint position) : base(image)
            {
                this.position = position;
            }

            IPoint position;

            public override void Paint(DrawingContext g, IPaintContext ctx)
            {
                if (image != null)
                {
                    // In right-to-left flow, the image is mirrored about its own vertical center.
                    // The matrix maps x to 2 * position.X + Width - x, so the image stays in the same
                    // spot.
                    if (ctx != null && ctx.Canvas != null && ctx.Canvas.FlowDirection == FlowDirection.RightToLeft)
                    {
                        g.PushTransform(new MatrixTransform(-1, 0, 0, 1, 2 * position.X + image.Width, 0));
                        g.DrawImage(image, new Rect(position.X, position.Y, image.Width, image.Height));
                        // Pop undoes the mirror transform so that later drawing is not flipped.
                        g.Pop();
                    }
                    else
                    {
                        g.DrawImage(image, new Rect(position.X, position.Y, image.Width, image.Height));
                    }
                }
            }
            
            public override RectD GetBounds(CanvasContext ctx)
            {
                if (image == null)
                {
                    return RectD.Empty;
                }
                // The natural size of the image is used as its width and height in world units.
                return new RectD(position.X, position.Y, image.Width, image.Height);
            }

            public override bool IsHit(PointD p, CanvasContext ctx)
            {
                return image != null && new RectD(position.X, position.Y, image.Width, image.Height).Contains(p);
            }

            public override bool IsInBox(RectD box, CanvasContext ctx)
            {
                return image != null && box.Intersects(new RectD(position.X, position.Y, image.Width, image.Height));
            }

            public override bool IsVisible(RectD clip, CanvasContext ctx)
            {
                return image != null && clip.Intersects(new RectD(position.X, position.Y, image.Width,image.Height));
            }
        }
    }
}
