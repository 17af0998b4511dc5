/*
 * Adds each item to the given group with the one descriptor fixed at construction, and ignores the
 * context.
 */
using System.Windows;
using System.Windows.Controls;

namespace zxGs;

internal class FixedDescriptorInstaller : WVBZ
{
	readonly TV0D descriptor;

	public FixedDescriptorInstaller([Fxfb] TV0D descriptor)
	{
		this.descriptor = descriptor;
	}

	public DV0m AddCanvasObject(rxOl context, uVeZ group, object item)
	{
		return group.AddChild(item, descriptor);
	}
}
