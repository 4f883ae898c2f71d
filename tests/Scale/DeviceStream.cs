using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace SimplePacking.Tests.Scale
{
	/// <summary>
	/// A serial port's stream with a device behind it: each write is answered by the responder,
	/// and a read waits up to ReadTimeout for the answer, as the port does; once Ended, a read
	/// with no answer finds the stream's end.
	/// </summary>
	internal class DeviceStream : Stream
	{
		private readonly Queue<byte> m_input = new Queue<byte>();
		private readonly Func<byte[], byte[]> m_responder;

		public DeviceStream(Func<byte[], byte[]> responder, byte[] initial = null)
		{
			m_responder = responder;
			Answer(initial);
		}

		private void Answer(byte[] bytes)
		{
			lock (m_input)
			{
				foreach (var b in bytes ?? new byte[0]) m_input.Enqueue(b);
				Monitor.PulseAll(m_input);
			}
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			lock (m_input)
			{
				if (m_input.Count == 0 && Ended)
					return 0;
				if (m_input.Count == 0 && !Monitor.Wait(m_input, ReadTimeout))
					throw new TimeoutException();
				var n = 0;
				while (n < count && m_input.Count > 0) buffer[offset + n++] = m_input.Dequeue();
				return n;
			}
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			var request = new byte[count];
			Array.Copy(buffer, offset, request, 0, count);
			Answer(m_responder?.Invoke(request));
		}

		public bool Ended { get; set; }
		public override int ReadTimeout { get; set; } = 200;
		public override int WriteTimeout { get; set; } = 200;
		public override bool CanTimeout => true;
		public override bool CanRead => true;
		public override bool CanWrite => true;
		public override bool CanSeek => false;
		public override long Length => throw new NotSupportedException();
		public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public override void Flush() { }
		public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
		public override void SetLength(long value) => throw new NotSupportedException();
	}
}
