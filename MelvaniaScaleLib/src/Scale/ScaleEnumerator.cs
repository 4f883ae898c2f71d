/*
 * Builds one instance of each type in this assembly that implements IScale, apart from the two
 * interfaces themselves, on the first call, caches them in a static list, and finds a scale by
 * comparing its Id with a Guid.
 */
using System;
using System.Collections.Generic;

namespace Melvania.ScaleLib.Scale
{
	public static class ScaleEnumerator
	{
		private static List<IScale> mS_scales;
		public static List<IScale> Enumerate()
		{
			// Later calls return a copy of the cache.
			if (mS_scales != null)
				return new List<IScale>(mS_scales);

			mS_scales = new List<IScale>();

			var type = typeof(IScale);
			foreach (var p in typeof(ScaleEnumerator).Assembly.GetTypes())
			{
				if (p == type || p == typeof(IScaleSupportVariables)) { continue; }
				if (!type.IsAssignableFrom(p)) { continue; }

				var scale = Activator.CreateInstance(p) as IScale;
				mS_scales.Add(scale);
			}

			return mS_scales;
		}

		public static IScale GetScaleById(string guidString)
		{
			if (string.IsNullOrEmpty(guidString)) { return null; }
			return GetScaleById(new Guid(guidString));
		}

		public static IScale GetScaleById(Guid guid)
		{
			foreach (var scale in Enumerate())
			{
				if (scale.Id == guid)
				{
					return scale;
				}
			}
			return null;
		}
	}
}
