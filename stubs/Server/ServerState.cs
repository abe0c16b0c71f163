// Stand-in for the residents' API server and the Cytelix card gateway: the state it holds in memory,
// loaded from seed.json, and the work that changes it.
using Domain;
using Fenrinia.Core;
using Fenrinia.Core.Cytelix;
using Newtonsoft.Json;
using M = Fenrinia.Modules;

namespace Fenrinia.Server
{
    /// <summary>
    /// A user who can sign in. Its Users.Raw is the same object the lots list, so a change shows everywhere.
    /// </summary>
    public class Account
    {
        public string Password;
        public bool HasDefaultPassword;
        public M.Users.Raw User;
    }

    /// <summary>
    /// A lot and its collections. Settlement, Communications, Finance and Attachments are the settlement's
    /// (ServerState.Shared); Lot, Payments and Activities are the lot's own. A session is a resident of the
    /// lot: its SessionId is the ResidentId.
    /// </summary>
    public class LotState
    {
        public M.Lots.Raw Lot;
        public RawCollectionsModel Collections;
    }

    /// <summary>
    /// A user's answer to a poll; IsAnswer and ResponseDate are set from these for whoever asks.
    /// </summary>
    public class Vote
    {
        public int PollId;
        public int UserId;
        public DateTime Date;
        public List<int> Options;
    }

    /// <summary>
    /// Items registered for payment under a token; PaymentId is set once the gateway approves.
    /// </summary>
    public class PaymentRequest
    {
        public string Token;
        public LotState Lot;
        public int UserId;
        public List<M.Payments.PostPaymentItem> Items = new List<M.Payments.PostPaymentItem>();
        public int? ReservationId;
        public decimal Total;
        public int? PaymentId;
    }

    public class MobileDevice
    {
        public int MobileDeviceId;
        public int UserId;
        public string Token;
    }

    /// <summary>
    /// The card gateway declines every card unless a test sets Approve.
    /// </summary>
    public class CardGateway
    {
        public bool Approve;
        public List<PostPaymentCytelixModel> Requests = new List<PostPaymentCytelixModel>();
    }

    public class ServerState
    {
        public M.Version.Raw Version;
        public M.Settlements.Raw Settlement;
        public List<Account> Accounts = new List<Account>();
        public RawCollectionsModel Shared = new RawCollectionsModel();
        public List<Vote> Votes = new List<Vote>();
        public List<LotState> Lots = new List<LotState>();

        public Dictionary<string, int> Tokens = new Dictionary<string, int>();
        public List<MobileDevice> MobileDevices = new List<MobileDevice>();
        public List<string> PasswordResets = new List<string>();
        public List<PaymentRequest> Payments = new List<PaymentRequest>();
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        [JsonIgnore] // a billing stand-in: no seed file sets it, only a test's own call
        public CardGateway Gateway = new CardGateway();
        public int LastId = 10000;

        public static ServerState Load(string path)
        {
            var state = JsonConvert.DeserializeObject<ServerState>(File.ReadAllText(path));
            state.Shared.Communications.Attachments = state.Shared.Attachments.Attachments;
            foreach (var lot in state.Lots)
            {
                var c = lot.Collections;
                c.Settlement = state.Shared.Settlement;
                c.Communications = state.Shared.Communications;
                c.Finance = state.Shared.Finance;
                c.Attachments = state.Shared.Attachments;
                c.Payments.LotBalance = lot.Lot.Balance;
                c.Lot.Users = state.Accounts.Where(a => c.Lot.Residents.Any(r => r.UserId == a.User.UserId))
                    .Select(a => a.User).Concat(c.Lot.Users).Concat(state.Shared.Lot.Users).ToList();
            }
            return state;
        }

        public int NewId()
        {
            return ++LastId;
        }

        /// <summary>
        /// The settlement's local time, as App.GetNow reckons it.
        /// </summary>
        public DateTime Now
        {
            get { return DateTime.SpecifyKind(DateTime.UtcNow.AddSeconds(-Settlement.SettlementTimeZoneOffset), DateTimeKind.Unspecified); }
        }

        public IEnumerable<(LotState Lot, M.Residents.Raw Resident)> Sessions(int userId)
        {
            return Lots.SelectMany(l => l.Collections.Lot.Residents.Where(r => r.UserId == userId).Select(r => (l, r)));
        }

        public UserData UserData(Account account, string token)
        {
            var u = account.User;
            return new UserData
            {
                UserId = u.UserId, Token = token, Email = u.Email, ImageCode = u.ImageCode, Phone = u.LocalPhone,
                Cellphone = u.MobilePhone, Name = u.Name, FirstLastName = u.FirstLastName, SecondLastName = u.SecondLastName,
                HasDefaultPassword = account.HasDefaultPassword,
                Sessions = new M.Sessions.SelectOutput
                {
                    Admins = new List<M.Sessions.Raw>(),
                    Managers = new List<M.Sessions.Raw>(),
                    Residents = Sessions(u.UserId).Select(s => new M.Sessions.Raw
                    {
                        SessionId = s.Resident.ResidentId, SessionType = SessionTypes.Resident, HasAccess = true,
                        Address = s.Lot.Lot.StreetName + " #" + s.Lot.Lot.Number, Alias = Settlement.SettlementAlias,
                        Location = Settlement.SettlementLocation, ImageCode = s.Lot.Lot.ModelImageCode,
                    }).ToList(),
                },
            };
        }

        /// <summary>
        /// Marks each poll and option as answered or not by this user.
        /// </summary>
        public void ShowPollsTo(int userId)
        {
            foreach (var poll in Shared.Communications.Polls)
            {
                var vote = Votes.FirstOrDefault(v => v.PollId == poll.PollId && v.UserId == userId);
                poll.ResponseDate = vote?.Date;
                foreach (var option in poll.PollQuestions.SelectMany(q => q.PollOptions))
                {
                    option.IsAnswer = vote != null && vote.Options.Contains(option.PollOptionId);
                }
            }
        }

        /// <summary>
        /// Settles what the request still owes: one payment group for its fees and charges (each gets its
        /// PaymentId, and a period whose items are all paid gets it too) and the reservation's PaymentDate.
        /// </summary>
        public void Pay(PaymentRequest request)
        {
            var payments = request.Lot.Collections.Payments;
            var group = new M.Fees.PaymentGroups.Raw
            {
                PaymentId = NewId(), CreationDate = Now, EndDate = Now, PaymentType = PaymentTypes.PaymentGateway,
                UserId = request.UserId, Details = new List<M.Fees.PaymentGroups.RawDetail>(),
            };
            foreach (var item in request.Items)
            {
                var fee = item.Type == PaymentItemType.Fee ? UnpaidFee(payments, item.Id) : null;
                var charge = item.Type == PaymentItemType.Charge ? UnpaidCharge(payments, item.Id) : null;
                if (fee != null)
                {
                    var due = Due(fee);
                    group.Details.Add(new M.Fees.PaymentGroups.RawDetail { Id = fee.LotFeeId, Amount = due, Type = PaymentDetailTypes.LotFee });
                    fee.Paid += due;
                    fee.PaymentId = group.PaymentId;
                }
                if (charge != null)
                {
                    var due = Due(charge);
                    group.Details.Add(new M.Fees.PaymentGroups.RawDetail { Id = charge.ChargeId, Amount = due, Type = PaymentDetailTypes.Charge });
                    charge.Paid += due;
                    charge.PaymentId = group.PaymentId;
                }
            }
            group.Total = group.Details.Sum(x => x.Amount);
            if (group.Details.Count > 0)
            {
                payments.PaymentGroups.Add(group);
            }
            foreach (var period in payments.Periods.Where(x => x.PaymentId == null))
            {
                var fees = payments.Fees.Where(x => x.PeriodId == period.LotPeriodId).Select(x => x.PaymentId);
                var items = fees.Concat(payments.Charges.Where(x => x.PeriodId == period.LotPeriodId).Select(x => x.PaymentId)).ToList();
                if (items.Count > 0 && items.All(x => x != null))
                {
                    period.PaymentId = group.PaymentId;
                }
            }
            var reservation = payments.EventAreaReservations.FirstOrDefault(x => x.EventAreaReservationId == request.ReservationId);
            if (reservation != null)
            {
                reservation.PaymentDate = Now;
            }
            request.PaymentId = group.PaymentId;
        }

        public static M.Fees.Raw UnpaidFee(M.AppSync.PaymentsOutput payments, int id)
        {
            return payments.Fees.FirstOrDefault(x => x.LotFeeId == id && x.PaymentId == null);
        }

        public static M.Charges.Raw UnpaidCharge(M.AppSync.PaymentsOutput payments, int id)
        {
            return payments.Charges.FirstOrDefault(x => x.ChargeId == id && x.PaymentId == null);
        }

        public static decimal Due(M.Fees.Raw fee)
        {
            return fee.Amount + fee.PenaltiesAmount - fee.Paid;
        }

        public static decimal Due(M.Charges.Raw charge)
        {
            return charge.Amount - charge.Paid;
        }
    }
}
