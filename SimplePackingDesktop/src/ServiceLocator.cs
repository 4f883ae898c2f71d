/*
 * Holds one service provider, built with the class, whose printer services are singletons, and a
 * logger created on first access with the log file name set at that moment.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using SimplePacking.Model.OperatorWorkplace.Services.Printer;

namespace SimplePackingDesktop
{
	static class ServiceLocator
	{
		private static Bs.Logs.Logger mS_logger;

		public static IServiceProvider ServiceProvider { get; } = new ServiceCollection()
			.AddSingleton<IPrinterEnumeratorService, PrinterEnumeratorService>()
			.AddSingleton<IPrinterServiceManager, PrinterServiceManager>()
			.BuildServiceProvider();

		public static Bs.Logs.Logger Logger => mS_logger ??= new Bs.Logs.Logger(Settings.Instance.LogFileName);
	}
}
