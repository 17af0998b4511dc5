namespace zaldaNia.Graph.Styles
{
	///#beginproperties
	/// <summary>
	/// Style instance of an <see cref="zaldaNia.Graph.IPort"/> that does not have a visual representation.
	/// </summary>
	///#endproperties
	sealed class VoidPortStyle : System.ICloneable, zaldaNia.Graph.IPortStyle
	{
		#region constructor

		/// <summary>
		/// Private, so Instance is the only object of this type.
		/// </summary>
		private VoidPortStyle()
		{
		}


		#region ICloneable Members

		/// <summary>
		/// Returns itself because the shown class holds no instance state, so one shared object
		/// serves every port.
		/// </summary>
		public object Clone()
		{
			return this;
		}

		#endregion

		#endregion


		#region IPortStyle Members

		public zaldaNia.Graph.Styles.IPortStyleRenderer Renderer
		{
			get
			{
				return zaldaNia.Graph.Styles.VoidPortStyleRenderer.Instance;
			}
		}

		#endregion

		#region private fields

		internal static readonly zaldaNia.Graph.IPortStyle Instance = new VoidPortStyle();

		#endregion

	}
}
