/*
 * Label settings whose properties each carry a GraphML name, together with Share flags for the
 * style and the location parameter.
 */
using zaldaNia.GraphML;
namespace jhp8
{
	public interface WRVc
	{
		[Lh03]
		[GraphML(Name = "Style")]
		YhE8 Style
		{
			get;
			set;
		}

		[Lh03]
		[GraphML(Name = "Labels")]
		the0 Labels
		{
			get;
			set;
		}

		/// <summary>
		/// The GraphML name is "AutoCleanup", spelled differently from the property name
		/// AutoCleanUp.
		/// </summary>
		[GraphML(Name = "AutoCleanup")]
		bool AutoCleanUp
		{
			get;
			set;
		}

		[GraphML(Name = "ShareStyleInstance")]
		bool ShareStyleInstance
		{
			get;
			set;
		}

		/// <summary>
		/// Returns the same type as Style for a given owner; sYkr does the same for
		/// LocationParameter.
		/// </summary>
		[Lh03]
		YhE8 RYBv([Lh03] WhNV owner);

		[Lh03]
		[GraphML(Name = "LocationParameter")]
		ihED LocationParameter
		{
			get;
			set;
		}

		[GraphML(Name = "ShareLocationParameterInstance")]
		bool ShareLocationParameterInstance
		{
			get;
			set;
		}

		[Lh03]
		ihED sYkr([Lh03] WhNV owner);
	}
}
