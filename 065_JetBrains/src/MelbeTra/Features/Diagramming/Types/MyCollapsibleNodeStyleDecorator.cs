/*
 * Wraps a node style for collapsible drawing and holds the button style, button placement, insets
 * and wrapped style as settable properties. Rendering goes to a renderer supplied at construction
 * if there is one, otherwise to an internal CollapsibleNodeStyleDecoratorRenderer. The internal
 * renderer also installs each node item. Clone makes a member-wise copy, so copies share the
 * renderers and the wrapped style.
 */
using System;
using System.ComponentModel;
using System.Windows;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
    public class MyCollapsibleNodeStyleDecorator : ICollapsibleNodeStyleDecorator, IModelItemInstaller<INode>
    {
        private readonly CollapsibleNodeStyleDecoratorRenderer myRenderer;
        private readonly MyCollapsibleNodeStyleDecoratorRenderer renderer;
        private INodeStyle myWrapped;
        /// <summary>
        /// By default the button sits at the north-west interior position; the property setter
        /// rejects null.
        /// </summary>
        private ILabelModelParameter myButtonLocationParameter = InteriorLabelModel.NorthWest;
        /// <summary>
        /// These defaults match the DefaultValue attribute declared on Insets.
        /// </summary>
        private InsetsD myInsets = new InsetsD(5d, 16d, 5d, 5d);
        private Style myButtonStyle;

        /// <summary>
        /// Every constructor chains to the INodeStyle one, so Wrapped is always set and the
        /// internal renderer is always created. This constructor also stores the external renderer,
        /// which Renderer returns in preference to the internal one.
        /// </summary>
        public MyCollapsibleNodeStyleDecorator(ShapeNodeStyle masterStyle, MyCollapsibleNodeStyleDecoratorRenderer renderer)
            : this((INodeStyle)masterStyle)
        {
            this.renderer = renderer;
        }

        [DefaultValue(null)]
        public Style ButtonStyle
        {
            get { return myButtonStyle; }
            set { myButtonStyle = value; }
        }

        public ILabelModelParameter ButtonLocationParameter
        {
            get
            {
                return myButtonLocationParameter;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                myButtonLocationParameter = value;
            }
        }

        [DefaultValue(typeof(InsetsD), "5, 16, 5, 5")]
        public InsetsD Insets
        {
            get
            {
                return myInsets;
            }
            set
            {
                myInsets = value;
            }
        }

        public INodeStyle Wrapped
        {
            get
            {
                return myWrapped;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                myWrapped = value;
            }
        }

        /// <summary>
        /// When constructed without a renderer, Renderer returns the internal renderer.
        /// </summary>
        public MyCollapsibleNodeStyleDecorator()
            : this((INodeStyle)new ShapeNodeStyle())
        {
        }

        public MyCollapsibleNodeStyleDecorator([NotNull] INodeStyle decoratedStyle)
        {
            Wrapped = decoratedStyle;
            myRenderer = new CollapsibleNodeStyleDecoratorRenderer();
        }

        void IModelItemInstaller<INode>.Install(IInstallerContext context, INode item)
        {
            // Installation always goes through the internal renderer, even when an external
            // renderer was supplied.
            myRenderer.Install(context, item);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public INodeStyleRenderer Renderer
        {
            get { return renderer ?? myRenderer; }
        }
    }
}
