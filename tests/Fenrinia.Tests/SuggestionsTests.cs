/*
 * Exercises the suggestions section on the scripted device. It checks the list's order and text,
 * pull-to-refresh, and the new-suggestion form with its validation, photo attachments, no-photo
 * confirmation and failed post. It also checks the detail screen and opening a detail from a
 * notification. Tests edit the first lot's suggestion list in the server state directly, before or
 * after opening the screen. They then read the device's rows, views, dialogs and toasts.
 */
using Android.Support.Design.Widget;
using Android.Widget;
using Domain;
using Fenrinia.Server;
using M = Fenrinia.Modules;

namespace Fenrinia.Tests;

public class SuggestionsTests : DeviceFixture
{
    const string ListScreen = "Fenrinia.Droid.Modules.Suggestions.Activity";
    const string DetailScreen = "Fenrinia.Droid.Modules.Suggestions.Detail.Activity";
    const string SeedRow = "Folio: 1 | Lámpara fundida en la entrada | En proceso";

    /// <summary>
    /// The live list held by the server's first lot, so adding or removing here changes what the
    /// next request returns.
    /// </summary>
    List<M.Suggestions.Raw> LotSuggestions => State.Lots[0].Collections.Activities.Suggestions;

    /// <summary>
    /// Adds a suggestion from user 1 in category 1801 with a fresh id and no images, and returns it
    /// so a caller can set more fields such as LimitDate; folio 0 yields the no-folio placeholder.
    /// </summary>
    M.Suggestions.Raw AddSuggestion(string description, int folio, SuggestionStatusTypes status, DateTime created)
    {
        var raw = new M.Suggestions.Raw
        {
            SuggestionId = State.NewId(), Description = description, Folio = folio, Status = status,
            CreationDate = created, UserId = 1, Images = new List<string>(), SuggestionCategoryId = 1801,
        };
        LotSuggestions.Add(raw);
        return raw;
    }

    string OpenSuggestions()
    {
        // The guard visits' stand-in record (suggestion 1345) is not one of these tests' items.
        LotSuggestions.RemoveAll(x => x.SuggestionId == 1345);
        SignIn();
        return OpenSection("Sugerencias");
    }

    string Photo(string name)
    {
        // Writes a small file into the phone's files folder and returns its path for a photo step.
        var path = Path.Combine(Phone.FilesDir, name);
        File.WriteAllBytes(path, new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 1, 2, 3 });
        return path;
    }

    [Fact]
    public void HomeOpensTheLotsSuggestions()
    {
        OpenSuggestions();

        Assert.Equal(ListScreen, Screen);
        Assert.Equal(new[] { SeedRow }, Phone.Rows("suggestionsList"));
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void ListIsNewestFirstWithPlainTextDescriptionsAndANoFolioPlaceholder()
    {
        AddSuggestion("<p>Fuga de agua &amp; charco</p>", 0, SuggestionStatusTypes.Created, new DateTime(2026, 12, 10));
        AddSuggestion("Ruido <b>nocturno</b>", 7, SuggestionStatusTypes.Rejected, new DateTime(2026, 11, 1));

        OpenSuggestions();

        // Rows run newest creation first, with HTML tags removed and entities such as &amp;
        // decoded; folio 0 shows "Sin folio", and Created and Rejected map to their status texts.
        Assert.Equal(new[]
        {
            "Folio: Sin folio | Fuga de agua & charco | Pendiente de revisión",
            SeedRow,
            "Folio: 7 | Ruido nocturno | Rechazada",
        }, Phone.Rows("suggestionsList"));
    }

    [Fact]
    public void PullToRefreshReadsTheSuggestionsAgain()
    {
        OpenSuggestions();
        // Added after the screen is already open, so only the refresh can make it appear.
        AddSuggestion("Poda de árboles", 5, SuggestionStatusTypes.Finished, new DateTime(2026, 12, 12));

        Do("refresh swipe_refresh_layout");

        Assert.Equal(new[] { "Folio: 5 | Poda de árboles | Terminada", SeedRow }, Phone.Rows("suggestionsList"));
        Assert.Contains("Datos actualizados", Phone.Toasts);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void SendingWithoutADescriptionShowsTheErrorAndSendsNothing()
    {
        OpenSuggestions();
        Do("tap fab");
        Assert.Equal("Fenrinia.Droid.Modules.Suggestions.New.Activity", Screen);

        Do("tap buttonSend");

        // An empty description must put the error on the layout, open no confirmation dialog and
        // leave the server list with only the seed.
        Assert.Equal("Escribe una descripción", Phone.FindView<TextInputLayout>("descriptionLayout").Error);
        Assert.Null(Phone.OpenDialog);
        Assert.Single(LotSuggestions);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void SendingWithACameraAndAGalleryPhotoUploadsBothAndListsTheSuggestion()
    {
        OpenSuggestions();
        // Counted before sending, so the check below can require exactly two new files.
        var files = State.Files.Count;

        Do("tap fab", "type editDescription Banca rota en el parque",
            "tap fabTakePhoto", "photo " + Photo("camara.png"),
            "tap fabSearchPhoto", "photo " + Photo("galeria.png"));
        // Both the camera and the gallery photo are listed before sending.
        Assert.Equal(2, Phone.Rows("recyclerViewImages").Count);
        Do("tap buttonSend");

        Assert.Equal(ListScreen, Screen);
        Assert.Equal(new[] { "Folio: 2 | Banca rota en el parque | Pendiente de revisión", SeedRow }, Phone.Rows("suggestionsList"));
        var sent = LotSuggestions.Last();
        Assert.Equal("Banca rota en el parque", sent.Description);
        Assert.Equal(2, sent.Images.Count);
        // Every image name saved on the suggestion must be a key in the server's files, which ties
        // the suggestion to the uploaded photos.
        Assert.All(sent.Images, name => Assert.True(State.Files.ContainsKey(name)));
        Assert.Equal(files + 2, State.Files.Count);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void SendingWithoutPhotosAsksFirstAndSendsOnlyOnYes()
    {
        OpenSuggestions();
        Do("tap fab", "type editDescription Sin fotos", "tap buttonSend");
        // With no photos a confirmation dialog asks first.
        Assert.Equal("¿Enviar la sugerencia sin imágenes?", Phone.OpenDialog.MessageText);

        Do("dialog negative");
        // The negative answer sends nothing, so the list still holds one entry.
        Assert.Single(LotSuggestions);

        Do("tap buttonSend", "dialog positive");
        Assert.Equal(ListScreen, Screen);
        Assert.Equal("Sin fotos", LotSuggestions.Last().Description);
        Assert.Empty(LotSuggestions.Last().Images);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public async Task APostThatFailsKeepsTheFormWithItsError()
    {
        OpenSuggestions();
        Do("tap fab", "type editDescription Sin fotos", "tap buttonSend");
        // The server stops after the confirmation is open, so only the post itself fails.
        await Server.StopAsync();
        Do("dialog positive");

        // On failure the form stays on screen with an error dialog and keeps the typed
        // description.
        Assert.Equal("Fenrinia.Droid.Modules.Suggestions.New.Activity", Screen);
        Assert.Equal("Error", Phone.OpenDialog.TitleText);
        Assert.Equal("Sin fotos", Phone.FindView<EditText>("editDescription").Text);
    }

    [Fact]
    public void TappingARowOpensItsDetailWithLimitDateAndPhotos()
    {
        // A stored file plus a link from the seed suggestion give the detail one photo row.
        State.Files["foco.png"] = new byte[] { 1 };
        LotSuggestions[0].Images = new List<string> { "foco.png" };
        OpenSuggestions();

        Do("pick suggestionsList 0");

        Assert.Equal(DetailScreen, Screen);
        Assert.Equal("Lámpara fundida en la entrada", Phone.FindView<TextView>("suggestionDetail_textViewDescription").Text);
        Assert.Equal("En proceso", Phone.FindView<TextView>("suggestionDetail_textViewStatus").Text);
        // The limit date is rendered with ToShortDateString, so the expected text follows the
        // current culture.
        Assert.Equal(new DateTime(2026, 12, 17).ToShortDateString(), Phone.FindView<TextView>("suggestionDetail_textViewLimitReviewDate").Text);
        // Photo rows point at the uploads path under the server's base URL.
        Assert.Equal(new[] { "src=" + Server.BaseUrl() + "content/images/uploads/foco.png" }, Phone.Rows("suggestionDetail_recyclerView"));
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void DetailHidesTheLimitDateOfAPendingSuggestion()
    {
        // Created most recently, so it is row 0; although it has a limit date, a suggestion still
        // in Created status hides that line.
        AddSuggestion("Bache", 3, SuggestionStatusTypes.Created, new DateTime(2026, 12, 13)).LimitDate = new DateTime(2026, 12, 20);
        OpenSuggestions();

        Do("pick suggestionsList 0");

        Assert.Equal(Android.Views.ViewStates.Gone, Phone.FindView<LinearLayout>("suggestionDetail_linearLayoutLimitReviewDate").Visibility);
        // With no images the files label shows the no-files text.
        Assert.Equal("Sin archivos", Phone.FindView<TextView>("suggestionDetail_textViewFiles").Text);
    }

    [Fact]
    public void ASuggestionNotificationLandsOnItsDetail()
    {
        SignIn();

        // The extras name session 11 and suggestion 2001, whose detail must show folio 1, with the
        // SuggestionInProcess type's number.
        Do("start Fenrinia.Droid.Core.Activity SessionId=11 Id=2001 Type=" + (int)NotificationTypes.SuggestionInProcess);

        Assert.Equal(DetailScreen, Screen);
        Assert.Equal("1", Phone.FindView<TextView>("suggestionDetail_textViewFolio").Text);
        Assert.Empty(Phone.Errors);
    }
}
