/*
 * Keeps in-memory repositories for each kind of domain entity and refreshes them section by
 * section from sync outputs. Load clears all notifications and then runs the seven section updates
 * in a fixed order. Each Update method empties its own repositories, removes only the
 * notifications of its own kind, and calls Cook on each incoming item. A single Update leaves the
 * other sections and their notifications alone, so one section can be refreshed by itself.
 * UpdateFinances ends by rebuilding FinanceDictionary from whatever the finance repositories hold
 * after its Cook calls.
 */
using System.Collections.Generic;
using System.Linq;
using Fenrinia.Core;
using Domain;
using Fenrinia.Modules;
using Fenrinia.Modules.AppSync;

namespace Fenrinia.Core
{
	public class DataBag
	{
		public Repository<AdminMessage> AdminMessages { get; private set; }

		public Repository<Attachment> Attachments { get; private set; }

		public Repository<BalanceEntryCategory> BalanceEntryCategories { get; private set; }

		public Repository<BalanceEntry> BalanceEntries { get; private set; }

		public Repository<Fee> Fees { get; private set; }

		public Repository<Charge> Charges { get; private set; }

		public Repository<ChargeCategory> ChargeCategories { get; private set; }

		public Repository<Event> Events { get; private set; }

		public Repository<EventArea> EventAreas { get; private set; }

		public Repository<EventAreaReservation> EventAreaReservations { get; private set; }

		public Repository<Period> Periods { get; private set; }

		public Repository<LotDepositRequest> LotDepositRequests { get; private set; }

		public Repository<LotDeposit> LotDeposits { get; private set; }

		public Repository<New> News { get; private set; }

		public Repository<MonthFile> MonthFiles { get; private set; }

		public Repository<PaymentGroup> PaymentGroups { get; private set; }

		public Repository<Provider> Providers { get; private set; }

		public Repository<ProviderEmployee> ProviderEmployees { get; private set; }

		public Repository<Regulation> Regulations { get; private set; }

		public Repository<Resident> Residents { get; private set; }

		public Repository<ResidentAlert> ResidentAlerts { get; private set; }

		public Repository<SuggestionCategory> SuggestionCategories { get; private set; }

		public Repository<Suggestion> Suggestions { get; private set; }

		public Repository<Warranty> Warranties { get; private set; }

		public Repository<WarrantyClaim> WarrantyClaims { get; private set; }

		public Repository<User> Users { get; private set; }

		public Repository<Responsible> Responsible { get; private set; }

		public Repository<Poll> Polls { get; private set; }

		public Repository<Notification> Notifications { get; private set; }

		/// <summary>
		/// A month-grouped view of balance entries and month files, cleared and rebuilt by
		/// UpdateFinances.
		/// </summary>
		public FinanceDictionary FinanceDictionary { get; private set; }

		public DataBag()
		{
			AdminMessages = new Repository<AdminMessage>();

			Attachments = new Repository<Attachment>();

			BalanceEntryCategories = new Repository<BalanceEntryCategory>();

			BalanceEntries = new Repository<BalanceEntry>();

			Charges = new Repository<Charge>();

			ChargeCategories = new Repository<ChargeCategory>();

			Events = new Repository<Event>();

			EventAreas = new Repository<EventArea>();

			EventAreaReservations = new Repository<EventAreaReservation>();

			Periods = new Repository<Period>();

			LotDepositRequests = new Repository<LotDepositRequest>();

			LotDeposits = new Repository<LotDeposit>();

			News = new Repository<New>();

			MonthFiles = new Repository<MonthFile>();

			PaymentGroups = new Repository<PaymentGroup>();

			Providers = new Repository<Provider>();

			ProviderEmployees = new Repository<ProviderEmployee>();

			Regulations = new Repository<Regulation>();

			Residents = new Repository<Resident>();

			ResidentAlerts = new Repository<ResidentAlert>();

			SuggestionCategories = new Repository<SuggestionCategory>();

			Suggestions = new Repository<Suggestion>();

			Users = new Repository<User>();

			Warranties = new Repository<Warranty>();

			WarrantyClaims = new Repository<WarrantyClaim>();

			Responsible = new Repository<Responsible>();

			Fees = new Repository<Fee>();

			Polls = new Repository<Poll>();

			// The constructor only creates empty dictionaries; the data arrives later through
			// ProcessData, which UpdateFinances calls.
			FinanceDictionary = new FinanceDictionary(this);

			Notifications = new Repository<Notification>();
		}

		/// <summary>
		/// Empties Users and Residents and drops lot notifications before calling Cook on each
		/// incoming user and resident. Whatever Cook does with these repositories therefore starts
		/// from empty collections.
		/// </summary>
		public void UpdateLot(LotOutput lot)
		{
			Users.Clear();

			Residents.Clear();

			// ToList copies the matches first, because removing from Notifications while
			// enumerating it directly would throw InvalidOperationException. Every Update method
			// uses the same pattern.
			foreach (var notification in this.Notifications.Where(x => x.IsLotNotification(x.Type)).ToList())
			{
				Notifications.Remove(notification);
			}

			foreach (var user in lot.Users)
			{
				user.Cook();
			}

			foreach (var resident in lot.Residents)
			{
				resident.Cook();
			}
		}

		/// <summary>
		/// Replaces news, regulations, events and polls and their notifications, then cooks the
		/// incoming items in that order.
		/// </summary>
		public void UpdateCommunications(CommunicationsOutput communications)
		{
			News.Clear();

			Regulations.Clear();

			Events.Clear();

			Polls.Clear();

			foreach (var notification in this.Notifications.Where(x => x.IsCommunicationsNotification(x.Type)).ToList())
			{
				Notifications.Remove(notification);
			}

			foreach (var n in communications.News)
			{
				n.Cook();
			}

			foreach (var regulation in communications.Regulations)
			{
				regulation.Cook();
			}

			foreach (var evt in communications.Events)
			{
				evt.Cook();
			}

			foreach (var poll in communications.Polls)
			{
				poll.Cook();
			}
		}

		public void UpdateFinances(FinanceOutput finances)
		{
			BalanceEntries.Clear();

			BalanceEntryCategories.Clear();

			MonthFiles.Clear();

			// ProcessData only appends to these dictionaries, so without this clearing each
			// refresh would add every entry and month file a second time.
			FinanceDictionary.MonthDictionary.Clear();

			FinanceDictionary.MonthFiles.Clear();

			foreach (var notification in this.Notifications.Where(x => x.IsFinanceNotification(x.Type)).ToList())
			{
				Notifications.Remove(notification);
			}

			foreach (var category in finances.BalanceEntryCategories)
			{
				category.Cook();
			}

			foreach (var entry in finances.BalanceEntries)
			{
				entry.Cook();
			}

			foreach (var monthFile in finances.MonthFiles)
			{
				monthFile.Cook();
			}

			// Runs after the Cook calls, so it groups whatever BalanceEntryCategories and
			// MonthFiles hold at this point.
			FinanceDictionary.ProcessData(this);
		}

		/// <summary>
		/// Replaces seven settlement repositories, from admin messages through suggestion
		/// categories, and the settlement notifications, then cooks each incoming list in the same
		/// order.
		/// </summary>
		public void UpdateSettlement(SettlementOutput settlement)
		{
			AdminMessages.Clear();

			EventAreas.Clear();

			Warranties.Clear();

			Providers.Clear();

			ProviderEmployees.Clear();

			Responsible.Clear();

			SuggestionCategories.Clear();

			foreach (var notification in this.Notifications.Where(x => x.IsSettlementNotification(x.Type)).ToList())
			{
				Notifications.Remove(notification);
			}

			foreach (var adminMessage in settlement.AdminMessages)
			{
				adminMessage.Cook();
			}

			foreach (var eventArea in settlement.EventAreas)
			{
				eventArea.Cook();
			}

			foreach (var warranty in settlement.Warranties)
			{
				warranty.Cook();
			}

			foreach (var provider in settlement.Providers)
			{
				provider.Cook();
			}

			foreach (var employee in settlement.ProviderEmployees)
			{
				employee.Cook();
			}

			foreach (var res in settlement.Responsible)
			{
				res.Cook();
			}

			foreach (var sc in settlement.SuggestionCategories)
			{
				sc.Cook();
			}
		}

		/// <summary>
		/// Replaces resident alerts, suggestions and warranty claims along with the activity
		/// notifications.
		/// </summary>
		public void UpdateActivities(ActivitiesOutput activities)
		{
			ResidentAlerts.Clear();

			Suggestions.Clear();

			WarrantyClaims.Clear();

			foreach (var notification in this.Notifications.Where(x => x.IsActivitiesNotification(x.Type)).ToList())
			{
				Notifications.Remove(notification);
			}

			foreach (var residentAlert in activities.ResidentAlerts)
			{
				residentAlert.Cook();
			}

			foreach (var suggestion in activities.Suggestions)
			{
				suggestion.Cook();
			}

			foreach (var x in activities.WarrantyClaims)
			{
				x.Cook();
			}
		}

		/// <summary>
		/// Replaces eight payment repositories and the payment notifications. It then cooks
		/// periods, fees, charge categories, charges, payment groups, reservations, deposit
		/// requests and deposits, in that order.
		/// </summary>
		public void UpdatePayments(PaymentsOutput payments)
		{
			Fees.Clear();

			Charges.Clear();

			ChargeCategories.Clear();

			Periods.Clear();

			PaymentGroups.Clear();

			LotDeposits.Clear();

			LotDepositRequests.Clear();

			EventAreaReservations.Clear();

			foreach (var notification in this.Notifications.Where(x => x.IsPaymentsNotification(x.Type)).ToList())
			{
				Notifications.Remove(notification);
			}

			//Totals
			App.Instance.Settlement.Lot.UpdateBalance(payments.LotBalance);

			// The lot balance has already been passed to App.Instance.Settlement.Lot before any
			// item is cooked. That object must exist by then, or the call throws
			// NullReferenceException.
			foreach (var item in payments.Periods)
			{
				item.Cook();
			}

			foreach (var item in payments.Fees)
			{
				item.Cook();
			}

			foreach (var charge in payments.ChargeCategories)
			{
				charge.Cook();
			}

			foreach (var charge in payments.Charges)
			{
				charge.Cook();
			}

			foreach (var pg in payments.PaymentGroups)
			{
				pg.Cook();
			}

			foreach (var x in payments.EventAreaReservations)
			{
				x.Cook();
			}

			foreach (var x in payments.LotDepositRequests)
			{
				x.Cook();
			}

			foreach (var x in payments.LotDeposits)
			{
				x.Cook();
			}
		}

		/// <summary>
		/// Private and reached only through Load, which calls it last. It touches only Attachments
		/// and removes no notifications.
		/// </summary>
		private void UpdateAttachments(AttachmentsOutput attachments)
		{
			Attachments.Clear();

			foreach (var a in attachments.Attachments)
			{
				a.Cook();
			}
		}

		/// <summary>
		/// Full reload: notifications are cleared once here, then each section is replaced in turn.
		/// The collections argument and each of its sections must be non-null, because every Update
		/// reads their lists directly.
		/// </summary>
		public void Load(RawCollectionsModel collections)
		{
			Notifications.Clear();
			UpdateLot(collections.Lot);
			UpdateCommunications(collections.Communications);
			UpdateFinances(collections.Finance);
			UpdateSettlement(collections.Settlement);
			UpdateActivities(collections.Activities);
			UpdatePayments(collections.Payments);
			UpdateAttachments(collections.Attachments);
		}

		/// <summary>
		/// Orders notifications newest first. When x is later than y it returns -1, so x sorts
		/// before y; equal dates give 0 and an earlier x gives 1.
		/// </summary>
		private class ReverseDateComparer : IComparer<Notification>
		{
			public int Compare(Notification x, Notification y)
			{
				if (x.Date > y.Date)
				{
					return -1;
				}

				if (x.Date == y.Date)
				{
					return 0;
				}

				return 1;
			}
		}
	}
}
