using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// Keeps what the workplace registers: the portions in the open box, the boxes on the open
	/// pallet, the selected product's runtime counters and the weights. Net is the sum of the
	/// portions' weights; gross adds the weight of SelectedTara at each portion, box and pallet.
	/// Every change is an item that Cancel undoes.
	/// </summary>
	public class Registrator
	{
		public enum RegistrationKind { Portion, Box, Pallet }

		public class RegistrationItem
		{
			public RegistrationKind Kind { get; }

			/// <summary>
			/// The net weight of a portion; 0 for a box or a pallet.
			/// </summary>
			public decimal Weight { get; }

			internal List<Counter> Counters;
			internal decimal Tare;
			internal bool Committed;
			// The open box's (pallet's) count and weights before its close, restored by Cancel.
			internal int Count;
			internal decimal Net, Gross;

			internal RegistrationItem(RegistrationKind kind, decimal weight = 0)
			{
				Kind = kind;
				Weight = weight;
			}
		}

		private readonly Project m_project;

		public Registrator(Project project)
		{
			m_project = project;
		}

		public int PortionCount { get; private set; }
		public int BoxCount { get; private set; }
		public int TotalPortionCount { get; private set; }
		public decimal BoxNetWeight { get; private set; }
		public decimal BoxGrossWeight { get; private set; }
		public decimal PalletNetWeight { get; private set; }
		public decimal PalletGrossWeight { get; private set; }
		public decimal TotalNetWeight { get; private set; }
		public decimal TotalGrossWeight { get; private set; }

		private decimal Tare => m_project.SelectedTara?["Weight"] is decimal weight ? weight : 0;

		public RegistrationItem RegisterPortion(decimal weight)
		{
			var item = new RegistrationItem(RegistrationKind.Portion, weight)
			{
				Counters = m_project.RuntimeProductCounters[(int)m_project.SelectedProduct["Id"]],
				Tare = Tare,
				Committed = true
			};
			AddPortion(item, 1);
			return item;
		}

		private void AddPortion(RegistrationItem item, int sign)
		{
			item.Counters?.ForEach(c => c.Value += sign);
			PortionCount += sign;
			TotalPortionCount += sign;
			var net = sign * item.Weight;
			var gross = sign * (item.Weight + item.Tare);
			BoxNetWeight += net;
			PalletNetWeight += net;
			TotalNetWeight += net;
			BoxGrossWeight += gross;
			PalletGrossWeight += gross;
			TotalGrossWeight += gross;
		}

		public RegistrationItem BeginCloseBox() => new RegistrationItem(RegistrationKind.Box);

		public void CommitCloseBox(RegistrationItem item)
		{
			item.Tare = Tare;
			item.Count = PortionCount;
			item.Net = BoxNetWeight;
			item.Gross = BoxGrossWeight;
			item.Committed = true;
			PortionCount = 0;
			BoxNetWeight = BoxGrossWeight = 0;
			BoxCount++;
			PalletGrossWeight += item.Tare;
			TotalGrossWeight += item.Tare;
		}

		public RegistrationItem BeginClosePallet() => new RegistrationItem(RegistrationKind.Pallet);

		public void CommitCloseContainter(RegistrationItem item)
		{
			item.Tare = Tare;
			item.Count = BoxCount;
			item.Net = PalletNetWeight;
			item.Gross = PalletGrossWeight;
			item.Committed = true;
			BoxCount = 0;
			PalletNetWeight = PalletGrossWeight = 0;
			TotalGrossWeight += item.Tare;
		}

		/// <summary>
		/// Undoes the item once; an item not committed (or null) changed nothing.
		/// </summary>
		public void Cancel(RegistrationItem item)
		{
			if (item == null || !item.Committed)
				return;
			item.Committed = false;
			switch (item.Kind)
			{
				case RegistrationKind.Portion:
					AddPortion(item, -1);
					return;
				case RegistrationKind.Box:
					PortionCount = item.Count;
					BoxNetWeight = item.Net;
					BoxGrossWeight = item.Gross;
					BoxCount--;
					PalletGrossWeight -= item.Tare;
					break;
				case RegistrationKind.Pallet:
					BoxCount = item.Count;
					PalletNetWeight = item.Net;
					PalletGrossWeight = item.Gross;
					break;
			}
			TotalGrossWeight -= item.Tare;
		}
	}
}
