using System.IO;
using System.Runtime.InteropServices;

namespace Bs
{
	internal static class Posix
	{
		[StructLayout(LayoutKind.Sequential)]
		private struct PollFd { public int Fd; public short Events; public short Revents; }

		[DllImport("libc")]
		private static extern int poll(ref PollFd fd, uint count, int timeout);

		/// <summary>
		/// Waits up to 200 ms for input on the stream's device, so that a reading loop can see that
		/// it was stopped without a blocking Read, which closing the stream does not end.
		/// </summary>
		public static bool WaitForInput(FileStream stream)
		{
			var pollFd = new PollFd { Fd = (int)stream.SafeFileHandle.DangerousGetHandle(), Events = 1 };
			return poll(ref pollFd, 1, 200) > 0;
		}
	}
}
