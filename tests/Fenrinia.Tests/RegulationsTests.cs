/*
 * Tests the regulations list and detail screens, reached from the home panel or from a
 * notification start, against the rules seeded in the server state. Changes to the server's
 * regulations appear only after a refresh, which also stores them in App.Instance.DataBag. A
 * refresh that fails keeps the list as it was and shows a failure toast.
 */
using Fenrinia.Core;
using Fenrinia.Server;
using M = Fenrinia.Modules;

namespace Fenrinia.Tests;

public class RegulationsTests : DeviceFixture
{
    const string List = "Fenrinia.Droid.Modules.Rules.Activity";
    const string Detail = "Fenrinia.Droid.Modules.Rules.Detail.Activity";

    string OpenRules()
    {
        SignIn();
        // The Reglamentos row is found by its text instead of a fixed index.
        return Do("pick panel_listView " + Phone.Rows("panel_listView").FindIndex(x => x.Contains("Reglamentos")));
    }

    [Fact]
    public void RulesListsTheLotsRules()
    {
        OpenRules();
        Assert.Equal(List, Screen);
        Assert.Equal(new[] { "Reglamento de la alberca", "Reglamento de mascotas" }, Phone.Rows("rulesList_listView"));
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void PullToRefreshReadsTheRulesAgainFromTheServer()
    {
        OpenRules();
        State.Shared.Communications.Regulations.Add(new M.Regulations.Raw
        {
            RegulationId = 1003, Title = "Reglamento de estacionamiento", Body = "Un cajón por lote.",
            CreationDate = new DateTime(2026, 12, 1), LastUpdateDate = new DateTime(2026, 12, 1),
        });
        Do("refresh rulesList_swipeRefreshLayout");
        Assert.Contains("Reglamento de estacionamiento", Phone.Rows("rulesList_listView"));
        // Exactly one toast, the success message.
        Assert.Equal(new[] { "Reglamentos actualizados" }, Phone.Toasts);
        Assert.NotNull(App.Instance.DataBag.Regulations.GetById(1003));
    }

    [Fact]
    public async Task AFailedRefreshKeepsTheListAndSaysSo()
    {
        OpenRules();
        // Stopping the server makes the next refresh fail.
        await Server.StopAsync();
        Do("refresh rulesList_swipeRefreshLayout");
        Assert.Equal(2, Phone.Rows("rulesList_listView").Count);
        Assert.Equal(new[] { "No se pudo actualizar" }, Phone.Toasts);
    }

    [Fact]
    public void TappingARuleOpensItsDescriptionAndItsFiles()
    {
        OpenRules();
        var screen = Do("pick rulesList_listView 0");
        Assert.Equal(Detail, Screen);
        Assert.Contains("\"Reglamento de la alberca\" (Up)", screen);
        // The asterisk marks the selected tab.
        Assert.Contains("[0] Descripción* | [1] Archivos", screen);
        Assert.Contains("Uso de la alberca de 8:00 a 20:00; menores acompañados.", screen);
        Assert.Contains("Publicado: 01/enero/2024", screen);
        Assert.Contains("Última actualización: 01/junio/2026", screen);

        Do("pick rulesDetail_tabs 1");
        Assert.Equal(new[] { "Reglamento completo", "Horarios" }, Phone.Rows("rulesDetail_files"));
        Do("pick rulesDetail_files 1");
        // A file opens outside the app through an intent to its URL under the server's base
        // address, and the detail screen stays open.
        Assert.Equal(Server.BaseUrl() + "content/uploads/horarios-alberca.jpg", Phone.LastOutsideIntent.Data.ToString());
        Assert.Equal(Detail, Screen);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void ARuleBodyWrittenInHtmlIsShownAsPlainText()
    {
        // Index 1 is the pets regulation opened below; its body is set before sign-in, so the app
        // loads the HTML version.
        State.Shared.Communications.Regulations[1].Body = "<p>Las mascotas salen con <b>correa</b> &amp; placa.</p>";
        OpenRules();
        Do("pick rulesList_listView 1");
        Assert.Equal("Las mascotas salen con correa & placa.", Phone.FindView<Android.Widget.TextView>("rulesDetail_body").Text);
    }

    [Fact]
    public void ARuleWithNoFilesShowsTheEmptyFilesText()
    {
        OpenRules();
        var screen = Do("pick rulesList_listView 1", "pick rulesDetail_tabs 1");
        // With no files, the file list is hidden and the empty text is shown.
        Assert.Contains("rulesDetail_files ListView (gone)", screen);
        Assert.Contains("empty_view_text TextView \"Sin archivos\"", screen);
    }

    [Fact]
    public void UpClosesTheScreen()
    {
        OpenRules();
        // Menu home on the detail returns to the list, and menu home on the list returns to the
        // panel.
        Do("pick rulesList_listView 0", "menu home");
        Assert.Equal(List, Screen);
        Do("menu home");
        Assert.Equal("Fenrinia.Droid.Modules.Panel.Activity", Screen);
    }

    [Fact]
    public void ARuleNotificationOpensItsDetail()
    {
        SignIn();
        // Starting the core activity with SessionId 21 switches the current session to 21 and
        // opens regulation 1002 directly.
        var screen = Do("start Fenrinia.Droid.Core.Activity SessionId=21 Id=1002 Type=22");
        Assert.Equal(Detail, Screen);
        Assert.Contains("\"Reglamento de mascotas\" (Up)", screen);
        Assert.Equal(21, App.Instance.CurrentSession.SessionId);
        Assert.Empty(Phone.Errors);
    }
}
