/*
 * Exposes one shared label style object, created through a private constructor, whose renderer is
 * the shared LabelPreferredSizeProvider instance.
 */
using System.Reflection;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
namespace zaldaNia.jalsaTro.UI.Drawing.Common 
{
	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
	[SingletonSerialization]
	public sealed class VoidLabelStyle : NoOpStyle<ILabel>, ILabelStyle
	{
		public static readonly ILabelStyle Instance = new VoidLabelStyle();
		/// <summary>
		/// Private, so code outside this class cannot create further instances and uses Instance
		/// instead.
		/// </summary>
		private VoidLabelStyle()
		{
		}
		public ILabelStyleRenderer Renderer
		{
			get
			{
				// Every call returns the same shared provider object; no new renderer is created
				// per call.
				return LabelPreferredSizeProvider.Instance;
			}
		}
	}
}
