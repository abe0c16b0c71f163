/*
 * Checks the payment-item selections built from the loaded lot's data bag. It covers which unpaid
 * items a period selection offers and in what order, and how its totals add up. It also checks how
 * picking one item takes everything listed before it, and which charges a charge selection takes.
 * Each test first signs in and loads session 11 through the fixture, so the selections read the
 * state the server seeded.
 */
using Domain;
using Fenrinia.Core;

namespace Fenrinia.Tests;

public class SelectionTests : ServerFixture
{
    [Fact]
    public async Task PeriodSelectionOffersTheUnpaidItemsDueUpToThisMonth()
    {
        await LoadAnasLot();
        var bag = App.Instance.DataBag;
        var selection = new PeriodItemSelection();
        var due = selection.Items.Select(x => x.Entity.EntityId).ToList();
        // Fees 202 and 203 come with charge 401 between them, so fees and charges are merged into
        // one list ordered by when they fall due.
        Assert.Equal(new[] { 202, 401, 203 }, due.Take(3));
        // Fee 201 has nothing left to pay and 205 falls in a later month, so neither is offered
        // until future fees are shown.
        Assert.DoesNotContain(201, due);
        Assert.DoesNotContain(205, due);
        // Total must equal the sum of Remaining over every offered item, and FeesTotal the same
        // sum over the fees alone.
        Assert.Equal(selection.Items.Sum(x => x.Entity.Remaining), selection.Total);
        Assert.Equal(selection.Items.Where(x => x.Entity.ItemType == PaymentItemType.Fee).Sum(x => x.Entity.Remaining), selection.FeesTotal);

        // Showing future fees widens this same selection in place, so its Items now include the
        // later fee 205.
        selection.ShowFutureFees();
        Assert.Contains(205, selection.Items.Select(x => x.Entity.EntityId));
    }

    [Fact]
    public async Task SelectingAnItemTakesEverythingDueBeforeIt()
    {
        await LoadAnasLot();
        var selection = new PeriodItemSelection();
        // Picking 203, third in the list, must be accepted and must also take 202 and 401 that
        // come before it.
        Assert.True(selection.Select(selection.Items.Single(x => x.Entity.EntityId == 203)));
        Assert.Equal(new[] { 202, 401, 203 }, selection.GetSelectionArray());
        // Worked total: 1650 left on fee 202, plus 800 for charge 401, plus whatever remains on
        // 203.
        Assert.Equal(1650m + 800m + App.Instance.DataBag.Fees.GetById(203).Remaining, selection.GetTotal());
        // Of that total, 150 is penalties, which GetPenaltiesTotal reads separately.
        Assert.Equal(150m, selection.GetPenaltiesTotal());

        // Picking the earlier item 202 shrinks the selection back to that item alone, so the last
        // pick decides the selection rather than adding to it.
        Assert.True(selection.Select(selection.Items.Single(x => x.Entity.EntityId == 202)));
        Assert.Equal(new[] { 202 }, selection.GetSelectionArray());

        // A paid fee has nothing left: it is skipped, not the end of the selection.
        var fees = App.Instance.DataBag.Fees;
        // An explicit list in this order replaces the one read from the data bag.
        selection = new PeriodItemSelection(new List<IPaymentItem> { fees.GetById(201), fees.GetById(202), fees.GetById(203) });
        Assert.True(selection.Select(selection.Items[2]));
        Assert.Equal(new[] { 202, 203 }, selection.GetSelectionArray());
    }

    [Fact]
    public async Task ChargeSelectionTakesOnlyUnpaidChargesWithoutAPeriod()
    {
        await LoadAnasLot();
        var selection = new ChargeSelection();
        // Only charge 402 is both unpaid and without a period, with 250 left.
        Assert.Equal(new[] { 402 }, selection.Items.Select(x => x.Entity.EntityId));
        Assert.Equal(250m, selection.Total);
        // Load recomputes the figures and must keep the same total, now with a count of one
        // charge.
        selection.Load();
        Assert.Equal((250m, 1), (selection.Total, selection.Charges));
    }
}
