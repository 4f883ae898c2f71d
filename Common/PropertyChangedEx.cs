using System;

namespace Common
{
	/// <summary>
	/// A property change with the value before and after it.
	/// </summary>
	public class PropertyChangedEx : EventArgs
	{
		public PropertyChangedEx(string propertyName, object before, object after)
		{
			PropertyName = propertyName;
			Before = before;
			After = after;
		}

		public string PropertyName { get; }
		public object Before { get; }
		public object After { get; }
	}

	public interface INotifyPropertyChangedEx
	{
		event EventHandler<PropertyChangedEx> PropertyChangedEx;
	}
}
