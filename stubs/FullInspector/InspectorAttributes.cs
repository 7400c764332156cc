// Stand-in for FullInspector's inspector attributes and CommentType: they only describe how the Unity editor shows a member, so they take their arguments and do nothing.
using System;

namespace FullInspector
{
	public enum CommentType { None, Warning }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class ShowInInspectorAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorOrderAttribute : Attribute
	{
		/// <summary>
		/// In FullInspector these attributes store their arguments (an order, a range, a comment)
		/// in public fields that the editor reads. Here every constructor drops its argument, so
		/// reflection finds the attribute but no value on it.
		/// </summary>
		public InspectorOrderAttribute(double order) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorMarginAttribute : Attribute
	{
		public InspectorMarginAttribute(int margin) { }
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public sealed class InspectorCategoryAttribute : Attribute
	{
		public InspectorCategoryAttribute(string category) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorCommentAttribute : Attribute
	{
		public InspectorCommentAttribute(string comment) { }
		public InspectorCommentAttribute(CommentType type, string comment) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorTooltipAttribute : Attribute
	{
		public InspectorTooltipAttribute(string tooltip) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorHeaderAttribute : Attribute
	{
		public InspectorHeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorNameAttribute : Attribute
	{
		public InspectorNameAttribute(string displayName) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorShowIfAttribute : Attribute
	{
		public InspectorShowIfAttribute(string conditionalMemberName) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorHideIfAttribute : Attribute
	{
		public InspectorHideIfAttribute(string conditionalMemberName) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class InspectorRangeAttribute : Attribute
	{
		public InspectorRangeAttribute(float min, float max) { }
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
