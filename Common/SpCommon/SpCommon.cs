using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SpCommon
{
	public static class Crypto
	{
		/// <summary>
		/// The device's code, as a licence lists the devices it is for: the first 8 bytes of the
		/// SHA-256 of the device's uid, in hex groups of four, e.g. 1A2B-3C4D-5E6F-7A8B.
		/// </summary>
		public static string RequestCode(string uid)
		{
			using (var sha256 = SHA256.Create())
			{
				var hex = string.Concat(sha256.ComputeHash(Encoding.UTF8.GetBytes(uid)).Take(8).Select(b => b.ToString("X2")));
				return string.Join("-", Enumerable.Range(0, 4).Select(i => hex.Substring(i * 4, 4)));
			}
		}
	}

	/// <summary>
	/// The time of this computer's clock.
	/// </summary>
	public class ComputerDateTimeProvider
	{
		public Task<DateTime> GetCurrentDateTimeAsync(CancellationToken ct) => Task.FromResult(DateTime.Now);
	}
}
