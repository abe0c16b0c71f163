/*
 * Drives the payment screens through scripted device commands and checks both what the screens
 * show and what the in-memory server State records. A test either walks in from the Pagos section
 * or starts the pre-checkout activity directly with extras naming an item type and a selection. It
 * then fills the card form with PayByCard. The gateway's answer is set through State.Gateway or
 * replaced by a socket that never replies; tests that leave Approve unset expect the gateway's
 * error message. Expected amounts go through Money so they follow the app's culture.
 */
using Android.Webkit;
using Android.Widget;
using Domain;
using Fenrinia.Core;
using Fenrinia.Modules.Payments;
using Fenrinia.Server;

namespace Fenrinia.Tests;

public class PaymentsTests : DeviceFixture
{
    /// <summary>
    /// Command prefix for opening the pre-checkout activity directly; each test appends extras such
    /// as Type and Selection, or Id and ReservationDate.
    /// </summary>
    const string PreCheckout = "start Fenrinia.Droid.Modules.Payments.PreCheckout.Activity ";

    /// <summary>
    /// Formats with two decimals in the app culture's currency pattern, so the expected text
    /// matches however that culture writes money.
    /// </summary>
    static string Money(decimal amount) => amount.ToString("C2", App.Instance.Culture);

    /// <summary>From the items' screen on: a valid card for the form, then pay.</summary>
    string PayByCard() => Do("tap preCheckout_pay", "type card_number 4111111111111111", "type card_cvv 123", "tap pay");

    /// <summary>Settles items of Ana's lot on the server, as a payment made elsewhere; returns its payment group id.</summary>
    int PaidElsewhere(int id, PaymentItemType type)
    {
        // Pays directly on the server state without going through the app; PaymentId.Value throws
        // if State.Pay left the id null.
        var request = new PaymentRequest { Lot = State.Lots[0], UserId = 2, Items = { new PostPaymentItem { Id = id, Type = type } } };
        State.Pay(request);
        return request.PaymentId.Value;
    }

    [Fact]
    public void PaymentsShowsTheItemsDueUpToTodayWithTotalAndSurcharge()
    {
        SignIn();
        // Picking row 2 selects it together with every item due before it, so all three rows reach
        // the checkout.
        Do("section Pagos", "pick preCheckout_listView 2", "tap preCheckout_pay");

        Assert.Equal("Fenrinia.Droid.Modules.Payments.PreCheckout.Activity", Screen);
        Assert.Equal(new[] { "Cuota de mantenimiento - Noviembre del 2026", "Reparación de barda - Noviembre del 2026", "Cuota de mantenimiento - Diciembre del 2026" },
            Phone.Rows("preCheckout_listView").Select(x => x.Split(" | ")[0]));
        // What is still owed, the November penalty included, and the card fee on it.
        Assert.Equal("Total: " + Money(3950), Phone.FindView<TextView>("preCheckout_total").Text);
        // The card fee is shown apart from the total, and the card form's amount below is their
        // sum, 3950 + 134.24 = 4084.24.
        Assert.Equal("Comisión por pago con tarjeta: " + Money(134.24m), Phone.FindView<TextView>("preCheckout_surcharge").Text);

        Do("tap preCheckout_pay");
        Assert.Equal(Money(3950 + 134.24m), Phone.FindView<TextView>("amount").Text);
        Assert.Equal("Ana López García", Phone.FindView<EditText>("card_name").Text);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void TappingAnItemSelectsThoseDueBeforeItAndADeclinedCardShowsTheGatewaysMessageAfterTheyAreRegistered()
    {
        SignIn();
        Do("section Pagos", "pick preCheckout_listView 1");
        // The third column of each row is its checkbox; picking row 1 ticks rows 0 and 1 and
        // leaves the later item out, giving 2450.
        Assert.Equal(new[] { "[x] ", "[x] ", "[ ] " }, Phone.Rows("preCheckout_listView").Select(x => x.Split(" | ")[2]));
        Assert.Equal("Total: " + Money(2450), Phone.FindView<TextView>("preCheckout_total").Text);
        Do("tap preCheckout_pay");
        var screen = PayByCard();

        // The payment is registered on the server before the gateway is asked, so a declined card
        // still leaves one payment with no PaymentId, and the gateway request carries its token as
        // Code.
        var registered = Assert.Single(State.Payments);
        Assert.Equal(new[] { 202, 401 }, registered.Items.Select(x => x.Id));
        Assert.Null(registered.PaymentId);
        Assert.Equal(registered.Token, Assert.Single(State.Gateway.Requests).Code);
        Assert.Contains("dialog: \"Error\" \"" + StaticLang.GetCytelixMessage("3") + "\"", screen);
        // Pay is enabled again after the refusal, so the card can be tried again.
        Assert.True(Phone.FindView<Button>("pay").Enabled);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void PayStaysOffWhileTheGatewayHasNotAnswered()
    {
        // A raw TCP listener accepts the connection but never answers, so the gateway request
        // stays pending.
        var gateway = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        gateway.Start();
        App.Instance.ChangeCytelixUrl("http://127.0.0.1:" + ((System.Net.IPEndPoint)gateway.LocalEndpoint).Port + "/");
        SignIn();
        Do(PreCheckout + "Type=Fees Selection=202,203");
        // The gateway never replies, so the phone's timeout is set to 3000 ms before paying.
        Phone.TimeoutMs = 3000;
        PayByCard();

        Assert.Single(State.Payments);
        // While the gateway request is pending, the payment is already registered and Pay stays
        // disabled.
        Assert.False(Phone.FindView<Button>("pay").Enabled);
        gateway.Stop();
    }

    [Fact]
    public void AFutureFeeCanBeSelectedOnceTheFutureFeesAreShown()
    {
        SignIn();
        // Future fees appear only after tapping preCheckout_futureFees; picking row 3, the January
        // fee, adds its 1500 to the 3950 due, giving 5450.
        Do("section Pagos", "tap preCheckout_futureFees", "pick preCheckout_listView 3", "tap preCheckout_pay");

        Assert.Equal("Fenrinia.Droid.Modules.Payments.PreCheckout.Activity", Screen);
        Assert.Equal("Cuota de mantenimiento - Enero del 2027 | $1,500.00", Phone.Rows("preCheckout_listView").Last());
        Assert.Equal("Total: " + Money(5450), Phone.FindView<TextView>("preCheckout_total").Text);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void AnApprovedCardReachesTheSecure3DStepWithTheFormForItsToken()
    {
        // With Approve set, the stub gateway accepts the card.
        State.Gateway.Approve = true;
        SignIn();
        Do(PreCheckout + "Type=Fees Selection=202,203");
        PayByCard();

        var paid = Assert.Single(State.Payments);
        Assert.Equal(paid.Token, Assert.Single(State.Gateway.Requests).Code);
        // Once approved, each selected fee carries the payment's id.
        Assert.All(State.Lots[0].Collections.Payments.Fees.Where(x => x.LotFeeId == 202 || x.LotFeeId == 203), x => Assert.Equal(paid.PaymentId, x.PaymentId));
        var page = Phone.FindView<WebView>("secure3d_webView").Data;
        // The 3D Secure form posts the payment id as Reference3D and the total with two decimals
        // and a point, whatever the app culture.
        Assert.Contains("name='Reference3D' value='" + paid.PaymentId + "'", page);
        Assert.Contains("name='Total' value='3150.00'", page);
        Assert.Contains("<iframe name='TheIFrame'", page);
        // The card screen with its Pay button is gone.
        Assert.Null(Phone.FindView<Button>("pay"));
        Assert.Empty(Phone.Errors);
    }

    [Theory]
    [InlineData("Type=Fees Selection=202,203", 3150, "Cuota de mantenimiento - Noviembre del 2026 | $1,650.00")]
    [InlineData("Type=Charges Selection=401,402", 1050, "Tarjeta de acceso adicional | $250.00")]
    [InlineData("Type=EventArea Id=701 ReservationDate=2026-12-20T10:00", 1500, "Salón de eventos | $1,500.00")]
    public void AnOutsideStartReachesTheCheckoutForItsItems(string extras, int total, string row)
    {
        SignIn();
        Do(PreCheckout + extras);
        Assert.Contains(row, Phone.Rows("preCheckout_listView"));
        Assert.Equal("Total: " + Money(total), Phone.FindView<TextView>("preCheckout_total").Text);

        var screen = PayByCard();
        var registered = Assert.Single(State.Payments);
        Assert.Equal(total, registered.Total);
        // Only the EventArea case registers a payment tied to a reservation.
        Assert.Equal(extras.Contains("EventArea"), registered.ReservationId != null);
        Assert.Contains(StaticLang.GetCytelixMessage("3"), screen);
        Assert.Empty(Phone.Errors);
    }

    [Theory]
    [InlineData("card_name \"\"", "card_name_inputayout TextInputLayout error=\"Este campo es obligatorio\"")]
    [InlineData("card_email ana@examplecom", "card_email_inputayout TextInputLayout error=\"Correo electrónico no válido\"")]
    [InlineData("card_number 4111", "\"El número de tarjeta debe tener 16 dígitos.\"")]
    [InlineData("card_cvv 12", "\"El código de seguridad debe tener al menos 3 dígitos.\"")]
    public void TheCardFormRefusesABadFieldAndSendsNothing(string field, string shown)
    {
        SignIn();
        Do(PreCheckout + "Type=Fees Selection=202,203", "tap preCheckout_pay", "type card_number 4111111111111111", "type card_cvv 123");
        var screen = Do("type " + field, "tap pay");

        Assert.Contains(shown, screen);
        // Validation stops the payment before it is registered or sent to the gateway.
        Assert.Empty(State.Payments);
        Assert.Empty(State.Gateway.Requests);
    }

    [Theory]
    [InlineData("Type=PaymentType Selection=204,205", true)]
    [InlineData("Type=Fees Selection=203,999", false)]
    public void ACheckoutTakesOnlyKnownUnpaidItems(string extras, bool taken)
    {
        SignIn();
        Do(PreCheckout + extras);

        Assert.Equal(taken, Phone.FindView<Button>("preCheckout_pay") != null);
        // A refused selection appears as one logged DomainException and an accepted one as none.
        Assert.Equal(taken ? 0 : 1, Phone.Errors.Count(x => x.StartsWith("Domain.DomainException")));
    }

    [Fact]
    public void PaidListsThePaidItemsRefreshesAndOpensAPaymentsDetail()
    {
        SignIn();
        Do("section Pagos realizados");
        Assert.Equal(2, Phone.Rows("listView").Count);

        // Charge 401 is settled outside the app, so it shows in the list only after the pull to
        // refresh.
        PaidElsewhere(401, PaymentItemType.Charge);
        Do("refresh swiperefresh");
        Assert.Contains("Reparación de barda | " + Money(800), Phone.Rows("listView"));

        // Row 0 opens a dialog, and its positive button leads to the payment's detail.
        var screen = Do("pick listView 0", "dialog positive");
        Assert.Equal("Fenrinia.Droid.Modules.Payments.LotFee.Completed.Detail.Activity", Screen);
        Assert.Contains("paymentDetail_user TextView \"Usuario: Ana López García\"", screen);
        Assert.Equal(new[] { "Cuota de mantenimiento: $1,500.00", "Llave de la alberca: $100.00" }, Phone.Rows("paymentDetail_listView"));
        Assert.Equal("Total: " + Money(1600), Phone.FindView<TextView>("paymentDetail_total").Text);

        // Two backs go past the paid list to the home panel.
        Do("back", "back");
        Assert.True(Phone.FindView<ListView>("panel_listView").Visibility == Android.Views.ViewStates.Visible);
        Assert.Empty(Phone.Errors);
    }

    [Theory]
    [InlineData(NotificationTypes.ChargePaymentOK, 401, PaymentItemType.Charge, "Reparación de barda: $800.00")]
    public void APaymentNotificationOpensThatPaymentsDetail(NotificationTypes type, int id, PaymentItemType itemType, string row)
    {
        SignIn();
        // The notification points to the payment made outside the app, so the detail names that
        // payment's user and not the signed-in one.
        var paymentId = PaidElsewhere(id, itemType);
        // Redirect=true, together with an Id and a numeric Type, makes the panel open the item the
        // notification refers to.
        var screen = Do("start Fenrinia.Droid.Modules.Panel.Activity Redirect=true SessionId=11 Id=" + paymentId + " Type=" + (int)type);

        Assert.Equal("Fenrinia.Droid.Modules.Payments.LotFee.Completed.Detail.Activity", Screen);
        Assert.Contains("Usuario: Bruno Díaz", screen);
        Assert.Equal(new[] { row }, Phone.Rows("paymentDetail_listView"));
        Assert.Empty(Phone.Errors);
    }
}
