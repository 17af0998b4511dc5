namespace zaldaNia.Algorithms
{
	/// <summary>
	/// A port that holds the edge sections assigned to it together with its offset and radius.
	/// </summary>
	internal class EdgePort
	{
		private int index;
		private double offset;
		private double radii;
		private OrthogonalPath sections;

		/// <summary>
		/// Creates a new port with the given index.
		/// </summary>
		internal EdgePort(int index)
		{
			this.index = index;
			sections = new OrthogonalPath();
		}

		/// <summary>
		/// Gets the index of this port.
		/// </summary>
		internal virtual int Index
		{
			get
			{
				return index;
			}
		}

		/// <summary>
		/// Gets or sets the offset of this port.
		/// </summary>
		internal virtual double Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
			}
		}

		/// <summary>
		/// Gets or sets the radius used when rounding at this port.
		/// </summary>
		internal virtual double Radii
		{
			get
			{
				return radii;
			}
			set
			{
				radii = value;
			}
		}

		/// <summary>
		/// Gets the cell of the first section of this port.
		/// </summary>
		internal virtual ListCell FirstSection
		{
			get
			{
				return sections.First;
			}
		}

		/// <summary>
		/// Gets the cell of the last section of this port.
		/// </summary>
		internal virtual ListCell LastSection
		{
			get
			{
				return sections.Last;
			}
		}

		/// <summary>
		/// Returns the cell following the given one, wrapping around to the first section.
		/// </summary>
		internal virtual ListCell NextSection(ListCell cell)
		{
			if (cell.Next() == null)
			{
				return sections.First;
			}
			return cell.Next();
		}

		/// <summary>
		/// Returns the cell preceding the given one, wrapping around to the last section.
		/// </summary>
		internal virtual ListCell PreviousSection(ListCell cell)
		{
			if (cell.Previous() == null)
			{
				return sections.Last;
			}
			return cell.Previous();
		}

		/// <summary>
		/// Adds a section to this port.
		/// </summary>
		internal virtual void AddSection(EdgeSection section)
		{
			sections.Add(section);
		}
	}
}
