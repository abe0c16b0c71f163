/*
 * Exercises the warranties section on the scripted device. It checks the list with each warranty's
 * remaining share and end date, refresh success and failure, and the warranty and claim detail
 * screens. It also checks the claims tab and the notification routes into both. Expected remaining
 * days are computed from the app's current time, so the assertions hold on any run day.
 */
using System.Globalization;
using Domain;
using Fenrinia.Core;

namespace Fenrinia.Tests;

public class WarrantiesTests : DeviceFixture
{
    // Lot 1 was sold on 2024-03-01: warranty 1501 (1825 days) ends on 2029-02-28, 1502 (365 days) ended on 2025-03-01.
    static int DaysLeft => (new DateTime(2029, 2, 28) - App.Instance.GetNow()).Days;

    /// <summary>
    /// The first claim of the first lot in the server state; tests edit it before sign-in or before
    /// the screen that reads it opens.
    /// </summary>
    Fenrinia.Modules.Warranties.Claims.Raw Claim => State.Lots[0].Collections.Activities.WarrantyClaims[0];

    [Fact]
    public void HomeListsTheWarrantiesWithTheShareLeftAndTheEndDate()
    {
        SignIn();
        Do("section Garantías");

        Assert.Equal("Fenrinia.Droid.Modules.Warranties.Activity", Screen);
        // The chart value is the days left as a percentage of the 1825-day term, with at most two
        // decimals in the invariant culture: 913 days left gives 913/1825×100 = 50.03.
        var left = ((double)(DaysLeft / 1825m * 100)).ToString("0.##", CultureInfo.InvariantCulture);
        var rows = Phone.Rows("lstWarranties");
        Assert.StartsWith($"plot ={left}, =", rows[0]);
        Assert.EndsWith(" | Impermeabilización | Vence el 28/Febrero/2029", rows[0]);
        // An ended warranty's row is fixed: chart values 100 and 0 and the past-tense "Venció"
        // label.
        Assert.Equal("plot =100, =0 | Instalación eléctrica | Venció el 01/Marzo/2025", rows[1]);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void PullingToRefreshReadsTheWarrantiesAgain()
    {
        SignIn();
        Do("section Garantías");
        // Renamed in the shared settlement after the list is shown, so only the refresh can bring
        // the new title.
        State.Shared.Settlement.Warranties[1].Title = "Instalación eléctrica y gas";

        var screen = Do("refresh swipeLay");

        Assert.Contains("Instalación eléctrica y gas | Venció el", screen);
        Assert.Contains("toast: \"Datos actualizados\"", screen);
        // The refresh indicator must be stopped once the answer arrives.
        Assert.DoesNotContain("(refreshing)", screen);
    }

    [Fact]
    public async Task AFailedRefreshSaysSoAndKeepsTheList()
    {
        SignIn();
        Do("section Garantías");
        await Server.StopAsync();

        // With the server stopped, the refresh must show the failure toast, keep both rows already
        // listed and still stop the indicator.
        var screen = Do("refresh swipeLay");

        Assert.Contains("toast: \"No se pudieron actualizar los datos\"", screen);
        Assert.Equal(2, Phone.Rows("lstWarranties").Count);
        Assert.DoesNotContain("(refreshing)", screen);
    }

    [Fact]
    public void AWarrantyOpensWithItsDatesPlainDescriptionAndPhotos()
    {
        SignIn();
        var screen = Do("section Garantías", "pick lstWarranties 0");

        Assert.Equal("Fenrinia.Droid.Modules.Warranties.Detail.Activity", Screen);
        // The detail's end date uses lowercase month names and appends DaysLeft, so the expected
        // text changes from day to day.
        Assert.Contains($"txtEndDate TextView \"28/febrero/2029 ({DaysLeft} días restantes)\"", screen);
        Assert.Contains("txtValidDate TextView \"1825 días\"", screen);
        // The description is shown as plain text with its entity decoded.
        Assert.Contains("txtDescription TextView \"Techos y azoteas: filtraciones & humedad\"", screen);
        // Each image row is App.Instance.ImagesUploadFolder followed by a stored file name, in the
        // stored order.
        Assert.Equal(new[] { "src=" + App.Instance.ImagesUploadFolder + "garantia-1501-techo.jpg", "src=" + App.Instance.ImagesUploadFolder + "garantia-1501-azotea.jpg" },
            Phone.Rows("recyclerViewImages"));

        screen = Do("pick recyclerViewImages 1");
        // Picking the second image opens a dialog titled "Imagen" that shows that image.
        Assert.Contains("dialog: \"Imagen\" [positive \"OK\"]\n  - ImageView src=" + App.Instance.ImagesUploadFolder + "garantia-1501-azotea.jpg", screen);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void AnExpiredWarrantySaysSoOnItsDetail()
    {
        SignIn();
        var screen = Do("section Garantías", "pick lstWarranties 1");

        // An expired warranty shows the expired marker in place of a day count and lists no
        // images.
        Assert.Contains("txtEndDate TextView \"01/marzo/2025 (vencida)\"", screen);
        Assert.Empty(Phone.Rows("recyclerViewImages"));
    }

    [Fact]
    public void TheClaimsShowTheirStatusAndOneOpensWithItsDatesAndPhotos()
    {
        // Set before sign-in so the loaded claim already has a review date and an HTML description
        // to strip.
        Claim.ReviewDate = new DateTime(2026, 11, 25);
        Claim.Description = "<b>Filtración</b> en el techo &amp; muro";
        SignIn();
        Do("section Garantías");

        var screen = Do("pick tabs 1");
        // The asterisk marks the selected tab in the rendered text.
        Assert.Contains("tabs TabLayout [0] Garantías | [1] Solicitudes*", screen);
        Assert.Equal(new[] { "Folio: 1 | Filtración en el techo & muro | Solicitud de garantía pendiente de revisión" }, Phone.Rows("lstRequests"));

        screen = Do("pick lstRequests 0");
        Assert.Equal("Fenrinia.Droid.Modules.Warranties.Requests.Detail.Activity", Screen);
        Assert.Contains("txtFolio TextView \"Folio: 1\"", screen);
        Assert.Contains("txtStatus TextView \"Solicitud de garantía pendiente de revisión\"", screen);
        Assert.Contains("txtCreationDate TextView \"Solicitada el 20/noviembre/2026\"\n", screen);
        Assert.Contains("txtReviewDate TextView \"Revisada el 25/noviembre/2026\"\n", screen);
        // With no end date the closing line is still laid out, with an empty date, but rendered
        // gone.
        Assert.Contains("txtEndDate TextView \"Cerrada el \" (gone)", screen);
        Assert.Contains("txtDescription TextView \"Filtración en el techo & muro\"", screen);

        screen = Do("pick recyclerViewImages 0");
        Assert.Contains("  - ImageView src=" + App.Instance.ImagesUploadFolder + "solicitud-2101-techo.jpg", screen);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void TheSelectedTabExtraOpensTheClaimsAndSaysWhenThereAreNone()
    {
        // Emptying the claims lets the selectedTab extra be checked against the no-claims message.
        State.Lots[0].Collections.Activities.WarrantyClaims.Clear();
        SignIn();

        var screen = Do("start Fenrinia.Droid.Modules.Warranties.Activity selectedTab=1");

        Assert.Contains("[1] Solicitudes*", screen);
        Assert.Contains("No hay solicitudes de garantía", screen);
    }

    [Fact]
    public void AWarrantyExpirationNotificationOpensTheWarranties()
    {
        SignIn();

        // Id 0: this notification type opens the whole list, not one item.
        Do($"start Fenrinia.Droid.Core.Activity Id=0 Type={(int)NotificationTypes.WarrantyExpiration} SessionId=11");

        Assert.Equal("Fenrinia.Droid.Modules.Warranties.Activity", Screen);
        Assert.Equal(2, Phone.Rows("lstWarranties").Count);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void AClaimWhoseStatusChangedOpensFromItsNotification()
    {
        SignIn();
        // Changed after sign-in, so the detail can only show the confirmed status and closing date
        // if it reads the claim again when the notification opens.
        Claim.Status = WarrantyClaimStatus.Confirmed;
        Claim.EndDate = new DateTime(2026, 12, 10);

        var screen = Do($"start Fenrinia.Droid.Modules.Panel.Activity Redirect=true Id=2101 Type={(int)NotificationTypes.WarrantyClaimConfirmed} SessionId=11");

        Assert.Equal("Fenrinia.Droid.Modules.Warranties.Requests.Detail.Activity", Screen);
        Assert.Contains("txtStatus TextView \"Solicitud de garantía confirmada\"", screen);
        Assert.Contains("txtEndDate TextView \"Cerrada el 10/diciembre/2026\"\n", screen);
        Assert.Empty(Phone.Errors);
    }
}
