/*
 * Describes one value in a byte frame by start, length and type. It decodes the value by copying
 * the bytes at StartIndex plus SourceStartIndex and reading them as a date or an integer.
 */
using System;
using System.Collections.Generic;
using Melvania.Logs;

namespace Melvania.ScaleLib
{
	internal class VariableInfo
	{
		internal VariableInfo(int startIndex, int length, Type vartype)
		{
			if (startIndex < 0) { throw new ArgumentException("startIndex"); }
			if (length < 0) { throw new ArgumentException("length"); }
			StartIndex = startIndex;
			Length = length;
			VarType = vartype ?? throw new ArgumentNullException("vartype");
		}

		internal int StartIndex { get; private set; }

		internal int Length { get; private set; }

		internal Type VarType { get; private set; }

		internal byte[] GetValueInVs(byte[] source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			var lst = new List<byte>();
			// Example: StartIndex 2 and Length 3 copy source[8] through source[10].
			for (int i = StartIndex + SourceStartIndex; i < StartIndex + SourceStartIndex + Length; i++)
			{
				lst.Add(source[i]);
			}
			return lst.ToArray();
		}

		internal object GetValue(byte[] source)
		{
			if (VarType == typeof(DateTime))
			{
				return GetDate(GetValueInVs(source));
			}
			return GetInt(GetValueInVs(source));
		}
		
		internal const int SourceStartIndex = 6;

		internal static DateTime GetDate(byte[] source)
		{
			// The year byte is added to 2000, and the month and day bytes count from zero, so 0
			// and 0 give month 1, day 1.
			Logger.Trace("YEAR: {0}, MON: {1}, DAY: {2}, HOUR: {3}, MIN:{4}, SEC:{5}", 2000 + source[0], (source[1] + 1), (source[2] + 1), source[3], source[4], source[5]);
			return new DateTime(2000 + source[0], (source[1] + 1), (source[2] + 1), source[3], source[4], source[5]);
		}

		internal static int GetInt(byte[] source)
		{
			int result = 0;
			for (int i = 0; i < source.Length; i++)
			{
				// Each byte is weighted by 16 to the power of its index. Example: {0x01, 0x02}
				// gives 1 + 2 × 16 = 33.
				result += source[i] * (int)Math.Pow(0x10, i);
			}
			return result;
		}
	}
}
