using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Tests
{
	/// <summary>
	/// The one UI thread of the tests that make windows, as the program has one: Mono's Windows
	/// Forms sends every await's continuation to the thread that first made a control.
	/// </summary>
	internal static class UiThread
	{
		private static readonly BlockingCollection<(Action Test, TaskCompletionSource<bool> Done)> mS_tests = new BlockingCollection<(Action, TaskCompletionSource<bool>)>();
		private static Thread mS_uiThread;

		public static void Run(Action test)
		{
			if (mS_uiThread == null)
			{
				mS_uiThread = new Thread(() =>
				{
					foreach (var (body, done) in mS_tests.GetConsumingEnumerable())
					{
						try
						{
							body();
							done.SetResult(true);
						}
						catch (Exception e)
						{
							done.SetException(e);
						}
					}
				}) { IsBackground = true };
				mS_uiThread.SetApartmentState(ApartmentState.STA);
				mS_uiThread.Start();
			}
			var finished = new TaskCompletionSource<bool>();
			mS_tests.Add((test, finished));
			try
			{
				finished.Task.Wait();
			}
			catch (AggregateException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

	}
}
