// Stand-in for Full Inspector's inspector attributes.
using System;

namespace FullInspector
{
	public sealed class InspectorDividerAttribute : Attribute { }

	public sealed class InspectorButtonAttribute : Attribute { }

	public sealed class InspectorHeaderAttribute : Attribute
	{
		public string Header;
		public InspectorHeaderAttribute(string header) { Header = header; }
	}

	public sealed class InspectorTooltipAttribute : Attribute
	{
		public string Tooltip;
		public InspectorTooltipAttribute(string tooltip) { Tooltip = tooltip; }
	}

	public sealed class InspectorShowIfAttribute : Attribute
	{
		public string ConditionalMemberName;
		public InspectorShowIfAttribute(string conditionalMemberName) { ConditionalMemberName = conditionalMemberName; }
	}

	public sealed class InspectorNameAttribute : Attribute
	{
		public string DisplayName;
		public InspectorNameAttribute(string displayName) { DisplayName = displayName; }
	}
}
