// Stand-in for FullInspector's inspector attributes and CommentType: they only describe how the Unity editor shows a member, so they hold their arguments and do nothing.
using System;

namespace FullInspector
{
	public enum CommentType { None, Warning }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class ShowInInspectorAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorOrderAttribute : Attribute
	{
		public double Order;
		public InspectorOrderAttribute(double order) { Order = order; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorMarginAttribute : Attribute
	{
		public int Margin;
		public InspectorMarginAttribute(int margin) { Margin = margin; }
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public sealed class InspectorCategoryAttribute : Attribute
	{
		public string Category;
		public InspectorCategoryAttribute(string category) { Category = category; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorCommentAttribute : Attribute
	{
		public CommentType Type;
		public string Comment;
		public InspectorCommentAttribute(string comment) : this(CommentType.None, comment) { }
		public InspectorCommentAttribute(CommentType type, string comment) { Type = type; Comment = comment; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorTooltipAttribute : Attribute
	{
		public string Tooltip;
		public InspectorTooltipAttribute(string tooltip) { Tooltip = tooltip; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorHeaderAttribute : Attribute
	{
		public string Header;
		public InspectorHeaderAttribute(string header) { Header = header; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorNameAttribute : Attribute
	{
		public string DisplayName;
		public InspectorNameAttribute(string displayName) { DisplayName = displayName; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorShowIfAttribute : Attribute
	{
		public string ConditionalMemberName;
		public InspectorShowIfAttribute(string conditionalMemberName) { ConditionalMemberName = conditionalMemberName; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorHideIfAttribute : Attribute
	{
		public string ConditionalMemberName;
		public InspectorHideIfAttribute(string conditionalMemberName) { ConditionalMemberName = conditionalMemberName; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorRangeAttribute : Attribute
	{
		public float Min, Max;
		public InspectorRangeAttribute(float min, float max) { Min = min; Max = max; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorHidePrimaryAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorDividerAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorIndentAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorCollapsedFoldoutAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorDisabledAttribute : Attribute { }

	/// <summary>Keeps a member out of FullInspector's serialized state (FullSerializerSerializer skips it).</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class NotSerializedAttribute : Attribute { }
}
