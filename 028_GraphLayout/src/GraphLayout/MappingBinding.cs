/*
 * Holds two IEdge-to-ElementStyle maps. ApplyLayout registers the primary under EdgeKeyTable.AwxK
 * and the secondary under EdgeKeyTable.awxj. The getters create empty maps on first read, but
 * ApplyLayout reads the fields directly, so a map that was never read or set is passed as null.
 */
using AlgorithmCore;
using GraphCore;

namespace GraphLayout
{
	public class MappingBinding : LayoutBindingBase
	{
		[NotNull]
		public DataMap<IEdge, ElementStyle> PrimaryMapping
		{
			get
			{
				DataMap<IEdge, ElementStyle> result;
				if ((result = this.primaryMapping) == null)
				{
					result = (this.primaryMapping = new DataMap<IEdge, ElementStyle>());
				}
				return result;
			}
			set
			{
				this.primaryMapping = value;
			}
		}

		[NotNull]
		public DataMap<IEdge, ElementStyle> SecondaryMapping
		{
			get
			{
				DataMap<IEdge, ElementStyle> result;
				if ((result = this.secondaryMapping) == null)
				{
					result = (this.secondaryMapping = new DataMap<IEdge, ElementStyle>());
				}
				return result;
			}
			set
			{
				this.secondaryMapping = value;
			}
		}

		/// <summary>
		/// Both maps go through the same ApplyNodeMapping call, primary first.
		/// </summary>
		internal override void ApplyLayout(LayoutGraphAdapter adapter, ArchiveScope scope, GraphLayoutData data)
		{
			LayoutBindingBase.ApplyNodeMapping<IEdge, ElementStyle>(adapter, EdgeKeyTable.AwxK, this.primaryMapping);
			LayoutBindingBase.ApplyNodeMapping<IEdge, ElementStyle>(adapter, EdgeKeyTable.awxj, this.secondaryMapping);
		}

		private DataMap<IEdge, ElementStyle> primaryMapping;

		private DataMap<IEdge, ElementStyle> secondaryMapping;
	}
}
