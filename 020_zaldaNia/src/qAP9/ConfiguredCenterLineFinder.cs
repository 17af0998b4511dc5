/*
 * Supplies the grid and distance getters of CenterLineFinder by reading an SlTt settings object on
 * every call, and sets the length and count limits once at construction.
 */
namespace qAP9
{
	internal class ConfiguredCenterLineFinder : CenterLineFinder
	{
		private readonly SlTt settings;

		internal ConfiguredCenterLineFinder(SlTt settings, double minimumLength, int maximumLineCount)
		{
			this.settings = settings;
			SetMinimumLength(minimumLength);
			SetMaximumLineCount(maximumLineCount);
		}

		internal override fhpl GetGridOrigin()
		{
			return settings.ojz8().ag();
		}

		internal override bool IsGridEnabled()
		{
			return settings.Mjzf();
		}

		internal override double GetGridSpacing()
		{
			return settings.Xjgu();
		}

		internal override double GetNodeDistance()
		{
			return settings.sjzy();
		}

		internal override double GetEdgeDistance()
		{
			return settings.IjzQ();
		}
	}
}
