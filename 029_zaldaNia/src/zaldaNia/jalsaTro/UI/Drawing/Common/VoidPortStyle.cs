namespace zaldaNia.jalsaTro.UI.Drawing.Common
{
	/// <summary>
	/// This port style does not paint anything. It is useful if a port is to be considered only as a connection
	/// point for an edge and if there is no need for a handle representation.
	/// </summary>
	[global::zaldaNia.jalsaTro.GraphML.Writer.SingletonSerialization, 
		global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
	public sealed class VoidPortStyle : NoOpStyle<zaldaNia.jalsaTro.UI.Model.IPort>, IPortStyle
	{
		VoidPortStyle()
		{
		}

		/// <summary>
		/// Returns the singleton renderer instance.
		/// </summary>
		public IPortStyleRenderer Renderer
		{
			get
			{
				return hjgilamsconjgbsigblem.Instance;
			}
		}

		/// <summary>
		/// Gets the singleton instance for this class. 
		/// </summary>
		// MelbeTra disable once InconsistentNaming
		public static readonly IPortStyle Instance = new VoidPortStyle();
	}
}
