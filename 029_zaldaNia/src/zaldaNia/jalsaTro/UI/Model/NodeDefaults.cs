namespace zaldaNia.jalsaTro.UI.Model
{
  using System;
  using System.Reflection;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Support.Annotations;
  using zaldaNia.jalsaTro.UI.Drawing;
  using zaldaNia.jalsaTro.UI.LabelModels;
  using zaldaNia.jalsaTro.UI.PortLocationModels;

  /// <summary>
  /// The defaults that are applied to new nodes.
  /// </summary>
  /// <remarks>
  /// These comprise the size and style of new nodes as well as the defaults for their labels and ports.
  /// </remarks>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class NodeDefaults : INodeDefaults
  {
    /// <summary>
    /// Each new node gets a default size of 30 by 30.
    /// </summary>
    private SizeD size = new SizeD(30, 30);
    private ILabelDefaults labels;
    private IPortDefaults ports;
    private INodeStyle style;
    /// <summary>
    /// By default, all new nodes share one style instance, so a change to that instance affects all
    /// of them.
    /// </summary>
    private bool shareStyleInstance = true;

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    public NodeDefaults() :
      this(ServiceRegistry.GetInstance().GetDefaultNodeStyleFactory().Invoke(), 
        new LabelDefaults(LabelModels.InteriorLabelModel.Center), 
        new PortDefaults(PortLocationModels.NodeScaledPortLocationModel.NodeCenterAnchored))
    {
    }

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    /// <param name="style">The default visual appearance of a node.</param>
    /// <param name="labelDefaults">The defaults for node labels.</param>
    /// <param name="portDefaults">The defaults for node ports.</param>
    public NodeDefaults([NotNull] INodeStyle style, [NotNull] ILabelDefaults labelDefaults, [NotNull] IPortDefaults portDefaults)
    {
      // The arguments are stored without a null check; only the property setters reject null.
      this.style = style;
      this.labels = labelDefaults;
      this.ports = portDefaults;
    }

    /// <summary>
    /// Gets or sets the default size for new nodes.
    /// </summary>
    /// <remarks>
    /// The default value is <c>new SizeD(30,30)</c>.
    /// </remarks>
    public SizeD Size
    {
      get { return size; }
      set { size = value; }
    }

    /// <summary>
    /// Gets or sets the defaults for labels of new nodes.
    /// </summary>
    [NotNull]
    public ILabelDefaults Labels
    {
      get { return labels; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        labels = value;
      }
    }

    /// <summary>
    /// Gets or sets the defaults for ports of new nodes.
    /// </summary>
    [NotNull]
    public IPortDefaults Ports
    {
      get { return ports; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }      
        ports = value;
      }
    }

    /// <summary>
    /// Gets or sets the default visual appearance for node bodies.
    /// </summary>
    [NotNull]
    public INodeStyle Style
    {
      get { return style; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }       
        style = value;
      }
    }

    /// <summary>
    /// Gets or sets whether the same instance of the style should be used for multiple nodes.
    /// </summary>
    /// <remarks>
    /// If this property is <c>false</c>, the current <see cref="Style"/> instance will be cloned and the clone 
    /// will be applied to new nodes. Otherwise, the current <see cref="Style"/> will be used for all new nodes.
    /// </remarks>
    public bool ShareStyleInstance
    {
      get { return shareStyleInstance; }
      set { shareStyleInstance = value; }
    }

    #region INodeDefaults Members

    /// <summary>
    /// Gets the default visual style for new nodes.
    /// </summary>
    /// <returns>The actual visual style to use for a new node.</returns>
    /// <remarks>
    /// This method obeys the flag <see cref="ShareStyleInstance"/> in that it clones the <see cref="Style"/>
    /// if sharing is deactivated.
    /// </remarks>
    /// <seealso cref="Style"/>
    /// <seealso cref="ShareStyleInstance"/>
    [NotNull]
    public virtual INodeStyle CloneStyle()
    {
      // When sharing is turned off, each call returns a new clone. A later change to Style then
      // affects only nodes created after it.
      return shareStyleInstance ? Style : (INodeStyle)Style.Clone();
    }
    #endregion
  }
}
