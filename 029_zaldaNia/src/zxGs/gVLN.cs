/*
 * Carries one query for editing or adding a label. It holds the owner and label, optional style,
 * preferred size, layout parameter, tag and configurator, plus handled and canceled flags. Setting
 * any public property, or calling VVLv, also sets handled through lVLJ, so a handler signals a
 * reply just by filling in a value. The constructor leaves both flags false.
 */
using zaldaNia.Geometry;

namespace zxGs
{
	public sealed class gVLN : vx7n
	{
		private sxyv label;
		private bool canceled;
		private zxZu owner;
		private WxZ6 style;
		private SizeD? preferredSize;
		private Tx8L layoutParameter;
		private object tag;
		private IVZz configurator;
		private bool handled;
		private bool labelChanged;

		[CanBeNull]
		public sxyv Label
		{
			get
			{
				return this.label;
			}
			set
			{
				this.label = value;
				this.lVLJ(true);
				// Only the Label setter records labelChanged, which IsLabelChanged reports; the
				// label given to the constructor does not count.
				this.SetLabelChanged(true);
			}
		}

		public bool JVL6()
		{
			return this.canceled;
		}

		public void VVLv(bool a)
		{
			// Any call marks the args handled, even VVLv(false).
			this.canceled = a;
			this.lVLJ(true);
		}

		public bool QVLH()
		{
			return this.handled;
		}

		/// <summary>
		/// The only member that can clear handled again.
		/// </summary>
		public void lVLJ(bool a)
		{
			this.handled = a;
		}

		[CanBeNull]
		public zxZu Owner
		{
			get
			{
				return this.owner;
			}
			set
			{
				this.owner = value;
				this.lVLJ(true);
			}
		}

		[CanBeNull]
		public WxZ6 IVLX
		{
			get
			{
				return this.style;
			}
			set
			{
				this.style = value;
				this.lVLJ(true);
			}
		}

		[CanBeNull]
		public SizeD? pVLs
		{
			get
			{
				return this.preferredSize;
			}
			set
			{
				this.preferredSize = value;
				this.lVLJ(true);
			}
		}

		[CanBeNull]
		public Tx8L gVLh
		{
			get
			{
				return this.layoutParameter;
			}
			set
			{
				this.layoutParameter = value;
				this.lVLJ(true);
			}
		}

		[CanBeNull]
		public object Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
				this.lVLJ(true);
			}
		}

		[CanBeNull]
		public IVZz AVyW
		{
			get
			{
				return this.configurator;
			}
			set
			{
				this.configurator = value;
				this.lVLJ(true);
			}
		}

		public gVLN([Fxfb] ex9E context, [CanBeNull] zxZu owner, [CanBeNull] sxyv label) : base(context)
		{
			this.owner = owner;
			this.label = label;
		}

		internal bool IsLabelChanged()
		{
			return this.labelChanged;
		}

		private void SetLabelChanged(bool value)
		{
			this.labelChanged = value;
		}
	}
}
