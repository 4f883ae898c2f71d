/*
 * Converts an enum's values to and from text by their DescriptionAttribute, leaving any other
 * value, type or unmatched text to the base EnumConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Common.Utils
{
	/// <summary>
	/// Shows each enum value by its [Description] and reads it back from that text.
	/// </summary>
	public class Label2024EnumConverter : EnumConverter
	{
		public Label2024EnumConverter(Type type) : base(type)
		{
		}

		private string Describe(object value)
		{
			// Enum.GetName gives null for a value with no named member, such as a combined flag;
			// the empty name then makes GetField return null, so the plain ToString text is used.
			var field = EnumType.GetField(Enum.GetName(EnumType, value) ?? string.Empty);
			return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
				return Describe(value);
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string text)
			{
				// The match is exact and case-sensitive, and the first value in GetValues order
				// wins when two values share a description.
				var match = Enum.GetValues(EnumType).Cast<object>().FirstOrDefault(v => Describe(v) == text);
				if (match != null)
					return match;
			}
			// Text that is no value's description is handed to the base converter, which reads it
			// as a member name.
			return base.ConvertFrom(context, culture, value);
		}
	}
}
