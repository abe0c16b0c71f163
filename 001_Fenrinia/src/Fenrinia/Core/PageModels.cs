/*
 * Plain data holders. RawCollectionsModel bundles one output per data section and is what
 * DataBag.Load consumes.
 */
using System;
using Domain;
using Fenrinia.Modules;
using Fenrinia.Modules.AppSync;
using Fenrinia.Modules.Residents;

namespace Fenrinia.Core
{
	public class DataModel
	{
		public Fenrinia.Modules.Settlements.Raw Settlement { get; set; }
		public Fenrinia.Modules.Lots.Raw Lot { get; set; }
	}

	public class WarrantyData
	{
		public string EndDateString;

		public DateTime EndDate;

		public int RemainingDays;

		public decimal RemainingPercentage;
	}

	public class RawCollectionsModel
	{
		/// <summary>
		/// Each section starts as a new instance rather than null, so a model that was never filled
		/// can still be read section by section.
		/// </summary>
		public LotOutput Lot = new LotOutput();
		public SettlementOutput Settlement = new SettlementOutput();
		public FinanceOutput Finance = new FinanceOutput();
		public CommunicationsOutput Communications = new CommunicationsOutput();
		public PaymentsOutput Payments = new PaymentsOutput();
		public ActivitiesOutput Activities = new ActivitiesOutput();
		public NotificationsOutput Notifications = new NotificationsOutput();
		public AttachmentsOutput Attachments = new AttachmentsOutput();
	}
}
