using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Graph;
using zaldaNia.Markup.Common;

namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// <see cref="GeneralPath"/> extension to support markup creation of a <see cref="GeneralPath"/> instance.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [GraphML(Name = "GeneralPath")]
    [ContentProperty("Items")]
    public sealed class GeneralPathExtension : MarkupExtension
    {
        private readonly ArrayList commands = new ArrayList();

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralPathExtension"/> class.
        /// </summary>
        public GeneralPathExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralPathExtension"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <exception cref="ArgumentNullException">If path is <c>null</c>.</exception>
        public GeneralPathExtension([NotNull] GeneralPath path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            // The buffer holds six values because a cubic segment needs two control points and an
            // end point; shorter segments read only the first two or four.
            GeneralPath.Enumerator enumerator = path.GetEnumerator();
            double[] coords = new double[6];
            while (enumerator.MoveNext())
            {
                PathType currentSegment = enumerator.GetCurrent(coords);
                switch (currentSegment)
                {
                    case PathType.MoveTo:
                        commands.Add(new MoveTo { Point = new PointD(coords[0], coords[1]) });
                        break;
                    case PathType.LineTo:
                        commands.Add(new LineTo { Point = new PointD(coords[0], coords[1]) });
                        break;
                    case PathType.QuadTo:
                        commands.Add(new QuadTo { ControlPoint = new PointD(coords[0], coords[1]), Point = new PointD(coords[2], coords[3])});
                        break;
                    case PathType.CubicTo:
                        commands.Add(new CubicTo { ControlPoint1 = new PointD(coords[0], coords[1]), ControlPoint2 = new PointD(coords[2], coords[3]), Point = new PointD(coords[4], coords[5]) });
                        break;
                    case PathType.Close:
                        commands.Add(new Close());
                        break;
                    default:
                        // Any segment kind other than the five listed stops the conversion instead
                        // of being skipped silently.
                        throw new InvalidOperationException("Unexpected path type: " + currentSegment);
                }
            }
        }

        /// <summary>
        /// Gets the appropriate object to be set on the object that is referenced by the markup extension.
        /// </summary>
        /// <returns>
        /// The object that should be set on the property where the extension is applied.
        /// </returns>
        /// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The command count is passed as the initial capacity of the path.
            GeneralPath result = new GeneralPath(commands.Count);
            foreach (GeneralPathCommand item in commands)
            {
                item.AddPathCommand(result);
            }
            // A clone is returned, so later changes to the returned path do not affect the path
            // built here.
            return result.Clone();
        }

        /// <summary>
        /// Method invoked by the Xaml framework.
        /// </summary>
        /// <remarks>
        /// The given command object get only added if it is a <see cref="GeneralPathCommand"/> instance.
        /// </remarks>
        public void AddItem(object command)
        {
            // Anything that is not a GeneralPathCommand is dropped without an error.
            var c = command as GeneralPathCommand;
            if (c != null)
            {
                commands.Add(c);
            }
        }

        /// Gets the list of commands that can be used to assemble a path.
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [GraphML(Name = "Items")]
        public IList Items
        {
            // The list is returned directly, so callers add to and read from the same command
            // list.
            get { return commands; }
        }

        /// <summary>
        /// Adds text.
        /// </summary>
        /// <remarks>
        /// This method is used to handle unused text by the Xaml writer.
        /// The implementation of this method is left empty, text is ignored.
        /// </remarks>
        /// <param name="text">The text.</param>
        public void AddText(string text)
        {
        }
    }
}
