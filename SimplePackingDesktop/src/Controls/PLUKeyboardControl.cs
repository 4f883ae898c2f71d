using System;
using System.Data;
using System.Drawing;
using System.Linq;
using Bs.UsbScanner;
using Common;
using DevExpress.XtraEditors;

namespace SimplePackingDesktop.Controls
{
	/// <summary>
	/// One button a product, in the order of the Products table. With a PLU keyboard, its keys
	/// 1..9, 0, then F1..F12 select the first 22 products in the same order.
	/// </summary>
	public class PLUKeyboardControl : XtraUserControl
	{
		// Linux key codes: KEY_1..KEY_9, KEY_0, KEY_F1..KEY_F10, KEY_F11, KEY_F12.
		private static readonly int[] Keys = { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 87, 88 };
		private const int Columns = 4;
		private static readonly Size ButtonSize = new Size(120, 50);

		private readonly DataRow[] m_products;
		private readonly USBScanner m_usbScanner;

		public event Action<DataRow> ProductChangeEvent;

		public PLUKeyboardControl(Project project, USBScanner usbScanner)
		{
			m_products = project.DataSet.Tables["Products"].Rows.Cast<DataRow>().ToArray();
			for (var i = 0; i < m_products.Length; i++)
			{
				var product = m_products[i];
				var button = new SimpleButton { Text = (string)product["Name"], Size = ButtonSize, Location = new Point(i % Columns * ButtonSize.Width, i / Columns * ButtonSize.Height) };
				button.Click += (s, e) => ProductChangeEvent?.Invoke(product);
				Controls.Add(button);
			}
			Size = new Size(Math.Min(m_products.Length, Columns) * ButtonSize.Width, (m_products.Length + Columns - 1) / Columns * ButtonSize.Height);
			m_usbScanner = usbScanner;
			if (m_usbScanner != null)
				m_usbScanner.KeyPressed += UsbScanner_KeyPressed;
		}

		private void UsbScanner_KeyPressed(int key)
		{
			var index = Array.IndexOf(Keys, key);
			if (index >= 0 && index < m_products.Length && IsHandleCreated)
				BeginInvoke(new Action(() => ProductChangeEvent?.Invoke(m_products[index])));
		}

		public void DeInit()
		{
			if (m_usbScanner != null)
			{
				m_usbScanner.KeyPressed -= UsbScanner_KeyPressed;
				m_usbScanner.Dispose();
			}
		}
	}
}
