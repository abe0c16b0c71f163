/*
 * Drives the account screens of a signed-in phone against the server and checks what they show:
 * the user's details, the lot, its fees, warranties and cohabitants, the profile photo taken by
 * camera or from the gallery, switching lots, pull-to-refresh, the pending fees list, and the
 * account screen opened from launch extras. Each test signs in through the fixture, walks the
 * screens with Do's console lines, and then compares view text and image sources. Several tests
 * also read or change the server's State directly. Most tests end by asserting that the phone
 * logged no errors.
 */
using Android.Widget;
using Fenrinia.Core;

namespace Fenrinia.Tests;

public class AccountTests : DeviceFixture
{
    /// <summary>
    /// Both helpers read a view on the current screen by its id: this one a TextView's text, the
    /// next one an ImageView's source.
    /// </summary>
    string Text(string id) => Phone.FindView<TextView>(id).Text;

    string Source(string id) => Phone.FindView<ImageView>(id).Source;

    /// <summary>
    /// The seeded account's user object. The lots list this same Users.Raw, so assigning its fields
    /// changes what the server sends on the next load, and its ImageCode shows what an upload
    /// stored.
    /// </summary>
    Fenrinia.Modules.Users.Raw Ana => State.Accounts.Single(a => a.User.Email == "ana@example.com").User;

    /// <summary>A 1x1 PNG, as the camera or the gallery hands it over.</summary>
    static string PhotoFile()
    {
        // Every call writes the same temp file name, so a later photo overwrites the earlier one.
        var path = Path.Combine(Path.GetTempPath(), "fenrinia-account-photo.png");
        File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
        return path;
    }

    [Fact]
    public void AccountShowsTheUserTheLotAndWhatIsOwed()
    {
        SignIn();
        Do("section Mi cuenta");

        Assert.Equal("Fenrinia.Droid.Modules.Account.Information.Activity", Screen);
        Assert.Equal("Ana López García", Text("user"));
        Assert.Equal("Teléfono: 6627654321", Text("phoneTextview"));
        Assert.Equal("Celular: 6621234567", Text("cellphone"));
        Assert.Equal("ana@example.com", Text("emailTextview"));
        Assert.Equal("Calle Palma #12", Text("addressTextview"));
        Assert.Equal("Las Palmas", Text("aliasTextview"));
        Assert.Equal("Palma", Text("modelText"));
        Assert.Equal("01/marzo/2024", Text("saleDateText"));
        Assert.Equal("Octubre/2026", Text("lastMonthPaidText"));
        // November (1500 + 150 penalty) and December; January and February have not started.
        Assert.Equal("2", Text("pendingFessCountText"));
        // The two counted fees add up as 1,650 + 1,500 = 3,150.
        Assert.Equal("$3,150.00", Text("pendingFeesText"));
        // Sold 2024-03-01: the 1825-day warranty is valid, the 365-day one ran out.
        Assert.Equal("1", Text("validWarrantiesText"));
        Assert.Equal("1", Text("cohabitantsText"));
        // With no ImageCode yet, the profile image keeps the app's default drawable.
        Assert.Equal("@drawable/ProfileIcon", Source("profileImageView"));
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void ALotWithNoPaymentsCountsItsOwnFeesAndWarranties()
    {
        // Row 1 of the lot list is the user's second lot.
        SignIn(lotRow: 1);
        Do("section Mi cuenta");

        Assert.Equal("Calle Olivo #7", Text("addressTextview"));
        Assert.Equal("Sin pagos", Text("lastMonthPaidText"));
        Assert.Equal("1", Text("pendingFessCountText"));
        Assert.Equal("$1,200.00", Text("pendingFeesText"));
        // Sold 2025-02-01: the 1825-day warranty still runs, the 365-day one ended.
        Assert.Equal("1", Text("validWarrantiesText"));
        // No other resident shares this lot, so the count is zero.
        Assert.Equal("0", Text("cohabitantsText"));
    }

    [Fact]
    public void TappingTheResidentsListsTheCohabitantsOrSaysThereAreNone()
    {
        SignIn();
        Do("section Mi cuenta", "tap residentsLayout");
        Assert.Equal("Residentes del lote", Phone.OpenDialog.TitleText);
        // Each cohabitant's name is followed by a newline, so a single name leaves a trailing one.
        Assert.Equal("Bruno Díaz Ruiz\n", Phone.OpenDialog.MessageText);

        // Dismisses the dialog, leaves the account screen, switches to the second lot from its
        // list, and reopens the account to get the message for a lot with no one else.
        Do("dialog positive", "back", "section Mis lotes", "pick lots_listView 1", "section Mi cuenta", "tap residentsLayout");
        Assert.Equal("No hay otros residentes en este lote.", Phone.OpenDialog.MessageText);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void TheSettingsButtonTakesAPhotoThatTheServerKeeps()
    {
        SignIn();
        Do("section Mi cuenta", "tap settingsImgBtn");
        Assert.Equal("Foto de perfil", Phone.OpenDialog.TitleText);

        // The positive button chooses the camera, and the phone then waits for a photo command.
        var screen = Do("dialog positive");
        Assert.Contains("waiting: camera", screen);

        // Feeding the photo uploads it: the server keeps the bytes in Files under the user's new
        // ImageCode, and the screen loads the image from the upload folder.
        Do("photo " + PhotoFile());
        Assert.Contains("Foto de perfil actualizada", Phone.Toasts);
        Assert.NotNull(Ana.ImageCode);
        Assert.True(State.Files.ContainsKey(Ana.ImageCode));
        Assert.Equal(App.Instance.ImagesUploadFolder + Ana.ImageCode, Source("profileImageView"));
        Assert.Null(Phone.OpenDialog);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void ThePhotoOffersTheGalleryWithoutAnImageAndOpensThePreviewWithOne()
    {
        SignIn();
        Do("section Mi cuenta", "tap profileImageView");
        // With no ImageCode set, tapping the photo asks whether to add one instead of opening a
        // preview.
        Assert.Equal("¿Quieres agregar una foto de perfil?", Phone.OpenDialog.TitleText);

        Assert.Contains("waiting: gallery", Do("dialog negative"));
        // Once a photo is uploaded, the same tap opens the preview with the uploaded image.
        Do("photo " + PhotoFile(), "tap profileImageView");

        Assert.Equal("Fenrinia.Droid.Modules.ImagePreview.Activity", Screen);
        Assert.Equal(App.Instance.ImagesUploadFolder + Ana.ImageCode, Source("image_preview"));
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void ThePropertyButtonSwitchesToAnotherLot()
    {
        SignIn();
        Do("section Mi cuenta", "tap Account_Information_PropertyBtn");
        Assert.Equal("Fenrinia.Droid.Modules.Account.Lots.Activity", Screen);

        // Picking the second lot returns to the home screen and makes 21 the app's current
        // session.
        Do("pick lots_listView 1");
        Assert.Equal("Fenrinia.Droid.Modules.Panel.Activity", Screen);
        Assert.Equal(21, App.Instance.CurrentSession.SessionId);
        Assert.Contains("Calle Olivo #7", Text("panel_lot"));
    }

    [Fact]
    public void PullToRefreshReloadsFromTheServerAndRegistersTheDeviceAgain()
    {
        SignIn();
        Do("section Mi cuenta");
        // These changes are made straight in the server's state, so only a reload from the server
        // can show them; the new push token must also end up in MobileDevices.
        Ana.Name = "Anabel";
        State.Lots[0].Lot.ModelName = "Palma Plus";
        Phone.PushToken = "token-nuevo";

        Do("refresh swipeRefreshLayout");

        Assert.Contains("Datos actualizados correctamente", Phone.Toasts);
        Assert.Equal("Fenrinia.Droid.Modules.Account.Information.Activity", Screen);
        Assert.Equal("Anabel López García", Text("user"));
        Assert.Equal("Palma Plus", Text("modelText"));
        Assert.Contains(State.MobileDevices, d => d.UserId == Ana.UserId && d.Token == "token-nuevo");
        // The refresh spinner must stop whether the refresh succeeds or, as in the next test,
        // fails.
        Assert.False(Phone.FindView<Android.Support.V4.Widget.SwipeRefreshLayout>("swipeRefreshLayout").Refreshing);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public async Task AFailedPullToRefreshSaysSoAndKeepsTheSession()
    {
        SignIn();
        Do("section Mi cuenta");
        // With the server stopped, the refresh request fails; the app shows an error dialog but
        // stays on the signed-in account screen.
        await Server.StopAsync();

        Do("refresh swipeRefreshLayout");

        Assert.Equal("Error", Phone.OpenDialog.MessageText);
        Assert.DoesNotContain("Datos actualizados correctamente", Phone.Toasts);
        Assert.Equal("Fenrinia.Droid.Modules.Account.Information.Activity", Screen);
        Assert.False(Phone.FindView<Android.Support.V4.Widget.SwipeRefreshLayout>("swipeRefreshLayout").Refreshing);
    }

    [Fact]
    public void PendingFeesListsEveryUnpaidFeeAndATapKeepsTheAppRunning()
    {
        SignIn();
        Do("section Cuotas pendientes");

        // Unlike the account's count, the list also holds the fees of periods still to come.
        Assert.Equal(new[] { "Noviembre 2026 | $1,650.00", "Diciembre 2026 | $1,500.00", "Enero 2027 | $1,500.00", "Febrero 2027 | $1,500.00" }, Phone.Rows("pending_fees_listView"));

        // Tapping a fee row takes the phone back to the home screen without an error and leaves
        // the row count as it was.
        Do("pick pending_fees_listView 0");
        Assert.Equal("Fenrinia.Droid.Modules.Panel.Activity", Screen);
        Assert.Equal(4, Phone.Rows("pending_fees_listView").Count);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void ANewCohabitantOrAUserUpdateOpensTheAccountWithTheNewData()
    {
        SignIn(lotRow: 1);
        // Adds user 2 to the second lot as a new resident, and also lists that user among the
        // lot's users so lookups by user id find it.
        var lot = State.Lots[1].Collections.Lot;
        lot.Users.Add(State.Accounts.Single(a => a.User.UserId == 2).User);
        lot.Residents.Add(new Fenrinia.Modules.Residents.Raw { ResidentId = 22, UserId = 2, CreationDate = new DateTime(2026, 12, 14) });

        // Starting the entry activity with these extras for session 21 must land on the account
        // screen with reloaded data, so the added resident is counted.
        Do("start Fenrinia.Droid.Core.Activity SessionId=21 Id=2 Type=31");
        Assert.Equal("Fenrinia.Droid.Modules.Account.Information.Activity", Screen);
        Assert.Equal("1", Text("cohabitantsText"));

        // A later phone change made on the server must also show when the account is opened the
        // same way, this time with Id 1 and the other Type.
        Ana.MobilePhone = "6629990000";
        Do("start Fenrinia.Droid.Core.Activity SessionId=21 Id=1 Type=32");
        Assert.Equal("Fenrinia.Droid.Modules.Account.Information.Activity", Screen);
        Assert.Equal("Celular: 6629990000", Text("cellphone"));
        Assert.Empty(Phone.Errors);
    }
}
