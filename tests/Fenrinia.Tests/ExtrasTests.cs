/*
 * Drives the home screen's other sections on the phone: the selfie screen with its camera,
 * preview, retake and ignore paths; the six-step tutorial; and the guard's visit lists, visit
 * detail, and new-visit form with its photos and dependent spinners. Open signs in and picks a
 * home row by the end of its text, Photo answers a waiting camera with a small file, and Shown
 * tests whether a view is visible. The tests chain these with Do commands and check screens, rows
 * and visibility, ending on an empty error log.
 */
using Android.Views;
using Android.Widget;

namespace Fenrinia.Tests;

public class ExtrasTests : DeviceFixture
{
    /// <summary>Signs in and opens the home screen's section of that name.</summary>
    string Open(string section)
    {
        SignIn();
        // Unlike the fixture's OpenSection, this matches any row whose text ends with the name,
        // not only the part after "| ".
        return Do("pick panel_listView " + Phone.Rows("panel_listView").FindIndex(r => r.EndsWith(section)));
    }

    string Photo()
    {
        var file = Path.Combine(Phone.FilesDir, "camera.png");
        File.WriteAllBytes(file, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
        return Do("photo " + file);
    }

    /// <summary>
    /// Only Visible counts as shown; Invisible and Gone both read as hidden.
    /// </summary>
    bool Shown(string id) => Phone.FindView<View>(id).Visibility == ViewStates.Visible;

    [Fact]
    public void SelfieTakenIsPreviewedAndSavingGoesHome()
    {
        Open("Foto de perfil");
        // The preview stays hidden until a photo arrives.
        Assert.False(Shown("preview_layout"));
        Do("tap take_picture_button");
        var screen = Photo();

        Assert.True(Shown("preview_layout") && Shown("buttons_layout") && Shown("image_profile"));
        Assert.False(Shown("ignore_layout"));
        Assert.Contains("image_profile ImageView src=file://", screen);
        Do("tap save_button");
        Assert.Equal("Fenrinia.Droid.Modules.Panel.Activity", Screen);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void SelfieRetakeStartsOverAndIgnoreGoesHome()
    {
        Open("Foto de perfil");
        Do("tap take_picture_button");
        Photo();
        // Retake throws the photo away and stays on the selfie screen, with the preview hidden and
        // the ignore button offered again.
        Do("tap cancel_button");

        Assert.Equal("Fenrinia.Droid.Modules.Selfie.Activity", Screen);
        Assert.False(Shown("preview_layout") || Shown("image_profile"));
        Assert.True(Shown("ignore_button"));
        Do("tap ignore_button");
        Assert.Equal("Fenrinia.Droid.Modules.Panel.Activity", Screen);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void SelfieCameraCancelledLeavesTheScreenAsItWas()
    {
        Open("Foto de perfil");
        // Backing out of the waiting camera delivers no photo, so the screen stays as it was.
        Do("tap take_picture_button", "back");

        Assert.Equal("Fenrinia.Droid.Modules.Selfie.Activity", Screen);
        Assert.False(Shown("preview_layout"));
        Assert.True(Shown("ignore_button"));
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void TutorialShowsItsSixStepsInOrder()
    {
        Open("Tutorial");
        var steps = new[]
        {
            "Bienvenido a Fenrinia, la app de tu comunidad.", "Revisa tus cuotas pendientes.",
            "Paga tus cuotas y cargos con tarjeta.", "Envía sugerencias con fotos a la administración.",
            "Crea recordatorios para no olvidar tus pagos.", "Consulta tu cuenta y tu foto de perfil.",
        };

        Assert.Equal("Fenrinia.Droid.Modules.Tutorial.Activity", Screen);
        // Each tab shows its own step's text, and the complete button stays hidden on every tab,
        // the last one included.
        for (var i = 0; i < steps.Length; i++)
        {
            Do("pick tabs " + i);
            Assert.Equal(steps[i], Phone.FindView<TextView>("tutorialContent").Text);
            Assert.False(Shown("btnComplete"));
        }
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void GuardListsCurrentAndPastVisitsAndARowOpensItsDetail()
    {
        Open("Visitas");
        Assert.Equal(5, Phone.Rows("lstItems").Count);
        // Row 1 is a current visit, and picking it asks whether to end it.
        Do("pick lstItems 1");
        Assert.Equal("¿Terminar la visita Av. Principal #6 ?", Phone.OpenDialog.MessageText);

        // Declining keeps the visit; tab 1 then lists the past visits in this order.
        Do("dialog negative", "pick guard_tabs 1");
        Assert.Equal(new[] { "Cerrada Del Río #19", "Cerrada Bajío #2", "Av. Principal #25", "Av. Pricipal #7" }, Phone.Rows("lstItems"));
        // The neutral button of the row's dialog opens that visit's detail.
        Do("pick lstItems 2", "dialog neutral");

        Assert.Equal("Fenrinia.Droid.Modules.Guard.Visit.Detail.Activity", Screen);
        Assert.Equal("25/03/2017", Phone.FindView<TextView>("lblSeccion").Text);
        Assert.Equal("Terminada", Phone.FindView<TextView>("txtStatus").Text);
        Assert.Equal(2, Phone.Rows("visitImages").Count);
        Do("pick visitImages 1");
        Assert.Equal("Imagen", Phone.OpenDialog.TitleText);
        // The toolbar's home item returns to the guard's list.
        Do("dialog positive", "menu home");
        Assert.Equal("Fenrinia.Droid.Modules.Guard.Activity", Screen);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void NewVisitTakesItsThreePhotosAndTheStreetReloadsTheResidents()
    {
        Open("Visitas");
        Do("tap fabWorkOrder");
        Assert.Equal("Fenrinia.Droid.Modules.Guard.Visits.New.Activity", Screen);
        foreach (var image in new[] { "ivVehiclePhoto", "imvId", "imvLicensePlate" })
        {
            Do("tap " + image);
            Assert.Contains(image + " ImageView src=file://", Photo());
        }
        Assert.Equal(11, Phone.Rows("spnCarModel").Count);
        Assert.Equal(new[] { "Avenida Sonora", "Boulevard Mexico", "Calle Los Pinos" }, Phone.Rows("spnCategory"));
        Assert.Equal("Pedro Ramos", Phone.Rows("spnResident")[0]);

        // Picking another entry in spnStreet reloads spnResident, and picking a category reloads
        // the spnStreet entries.
        Do("pick spnStreet 1");
        Assert.Equal(new[] { "Mario Vega", "Tomas Vega", "Elias Vega" }, Phone.Rows("spnResident"));
        Do("pick spnCategory 2");
        Assert.Equal(new[] { "#60", "#63", "#64" }, Phone.Rows("spnStreet"));
        // After picking the third entry and saving, the form stays open and lists that entry's
        // first resident.
        Do("pick spnStreet 2", "tap btnSave");
        Assert.Equal("Hugo Castro", Phone.Rows("spnResident")[0]);
        Assert.Equal("Fenrinia.Droid.Modules.Guard.Visits.New.Activity", Screen);
        Assert.Empty(Phone.Errors);
    }
}
