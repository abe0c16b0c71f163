/*
 * Checks what loading a lot's session puts into the app: the settlement, the data bag with its
 * linked entities and its finance totals. It also checks that a failed load logs out, and how
 * NotificationGetter fetches one item into the bag. Tests use the server fixture, whose state can
 * be edited directly between requests.
 */
using Domain;
using Fenrinia.Core;

namespace Fenrinia.Tests;

public class SessionTests : ServerFixture
{
    [Fact]
    public async Task LoadingALotFillsTheSettlementAndTheDataBag()
    {
        await LoadAnasLot();
        var bag = App.Instance.DataBag;
        Assert.Equal("Residencial Las Palmas", App.Instance.Settlement.Name);
        Assert.Equal(12, App.Instance.Settlement.Lot.LotNumber);
        Assert.Equal(new[] { 101, 102, 103, 104, 105 }, bag.Periods.Select(x => x.EntityId).OrderBy(x => x));
        Assert.Equal(1650m, bag.Fees.GetById(202).Remaining);
        Assert.NotNull(bag.Fees.GetById(201).PaymentGroup);
        // Assert.Same requires the charge's Period to be the very instance held in the bag's
        // periods, so loading links references between entities.
        Assert.Same(bag.Periods.GetById(102), bag.Charges.GetById(401).Period);
        Assert.Equal(bag.Users.GetById(1), bag.Suggestions.GetById(2001).User);
        // The poll must arrive with both of its child lists, two questions and five options.
        Assert.Equal((2, 5), (bag.Polls.GetById(1302).PollQuestions.Count, bag.Polls.GetById(1302).PollOptions.Count));
        var november = new DateTime(2026, 11, 1);
        Assert.Equal(45000m, bag.FinanceDictionary.GetTotal(BalanceEntryCategoryTypes.Income, november));
        Assert.Equal(10000m, bag.FinanceDictionary.GetTotal(BalanceEntryCategoryTypes.Outcome, november));
    }

    [Fact]
    public async Task AFailingSessionLoadLogsOut()
    {
        var user = await SignIn("ana@example.com", "palmas123");
        // A token the server rejects makes the session load fail, which must return false and also
        // call the logout handler the fixture installed.
        user.Token = "not-a-token";
        App.Instance.SetUserData(user);
        Assert.False(await App.Instance.LoadSessionData(11));
        Assert.True(LoggedOut);
    }

    [Fact]
    public async Task NotificationGetterFetchesAndCooksTheItem()
    {
        await LoadAnasLot();
        // Emptying News first lets Single() below prove that the getter itself added item 901.
        App.Instance.DataBag.News.Clear();
        Notification shown = null;
        Assert.True(await new NotificationGetter(NotificationTypes.CreateNew, 901) { OK = n => shown = n, KO = m => { } }.Load());
        Assert.Equal(901, App.Instance.DataBag.News.Single().EntityId);
        Assert.Equal(NotificationTypes.CreateNew, shown.Type);

        // A known charge whose amount changed owes the new amount.
        State.Lots[0].Collections.Payments.Charges.Single(c => c.ChargeId == 402).Amount = 300;
        // After the charge's amount is raised on the server, re-fetching it through the
        // notification getter must overwrite the cached Remaining with the new 300.
        Assert.True(await new NotificationGetter(NotificationTypes.ChargeCreated, 402) { KO = m => { } }.Load());
        Assert.Equal(300m, App.Instance.DataBag.Charges.GetById(402).Remaining);
    }
}
