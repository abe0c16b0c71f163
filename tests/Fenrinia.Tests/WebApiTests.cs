/*
 * Checks how the request classes turn HTTP answers into OK or KO callbacks, each against a
 * OneAnswerListener that gives one fixed status and body. Tests point App.Instance's base URL at
 * that listener, or at port 1 on the loopback address where nothing answers. They also swap in a
 * logout handler, so a 402 can be seen to log out. GET, POST, notification fetch and file upload
 * are covered, including bodies that are not JSON and errors reported through ModelState.
 */
using Fenrinia.Core;
using Fenrinia.Modules.Version;

namespace Fenrinia.Tests;

/// <summary>
/// Not based on the server fixture: each test sets its own base URL and logout handler.
/// </summary>
public class WebApiTests
{
    /// <summary>
    /// Runs one GET of api/app-version against a listener with the given status and body. It
    /// returns Load's result, the Name read on success, the KO message and whether logout was
    /// called.
    /// </summary>
    static async Task<(bool ok, string okValue, string ko, bool loggedOut)> Get(int status, string body)
    {
        using var server = new OneAnswerListener(status, body);
        App.Instance.ChangeBaseUrl(server.Url);
        var loggedOut = false;
        App.Instance.SetOnLogoutHandler(() => loggedOut = true);
        string okValue = null, ko = null;
        var ok = await new WebApiGet<Dictionary<string, string>>("api/app-version")
        {
            OK = r => okValue = r["Name"],
            KO = m => ko = m,
        }.Load();
        return (ok, okValue, ko, loggedOut);
    }

    [Fact]
    public async Task GetMapsEachAnswerToOkOrItsMessage()
    {
        Assert.Equal((true, "x", null, false), await Get(200, "{\"Name\":\"x\"}"));
        // A 400 with Message reports that text, and a ModelState reports the first message of its
        // key.
        Assert.Equal((false, null, "Falta el correo", false), await Get(400, "{\"Message\":\"Falta el correo\"}"));
        Assert.Equal("Correo inválido", (await Get(400, "{\"ModelState\":{\"dto.Email\":[\"Correo inválido\"]}}")).ko);
        // With an empty array the message is "Error en" plus the part of the key after the dot, so
        // "dto.Email" gives "Error en Email".
        Assert.Equal("Error en Email", (await Get(400, "{\"ModelState\":{\"dto.Email\":[]}}")).ko);
        // A 500 reports the generic error, and a 402 calls the logout handler.
        Assert.Equal(StaticLang.Get("GenericError"), (await Get(500, "{}")).ko);
        Assert.True((await Get(402, "{}")).loggedOut);
    }

    [Fact]
    public async Task AnErrorBodyThatIsNotJsonStillLogsOutOnA402()
    {
        // A 402 with an HTML body must log out for the GET and then for the POST below alike.
        Assert.True((await Get(402, "<html></html>")).loggedOut);
        using var server = new OneAnswerListener(402, "<html></html>");
        App.Instance.ChangeBaseUrl(server.Url);
        var loggedOut = false;
        App.Instance.SetOnLogoutHandler(() => loggedOut = true);
        Assert.False(await new WebApiRequest<bool>("api/logout", null).Load());
        Assert.True(loggedOut);
    }

    [Fact]
    public async Task NotificationGetterReportsAFailureOnceWithTheServersMessage()
    {
        async Task<List<string>> Load(int status, string body)
        {
            using var server = new OneAnswerListener(status, body);
            App.Instance.ChangeBaseUrl(server.Url);
            var messages = new List<string>();
            // KO appends every message, so the list shows it ran exactly once.
            Assert.False(await new NotificationGetter(Domain.NotificationTypes.CreateNew, 901) { KO = messages.Add }.Load());
            return messages;
        }
        // A 200 whose body is not JSON still counts as a failure, reported with the generic error.
        Assert.Equal(new[] { StaticLang.Get("GenericError") }, await Load(200, "<html></html>"));
        Assert.Equal(new[] { "Correo inválido" }, await Load(400, "{\"ModelState\":{\"dto.Email\":[\"Correo inválido\"]}}"));
    }

    [Fact]
    public async Task GetReportsAnUnreachableHost()
    {
        App.Instance.ChangeBaseUrl("http://127.0.0.1:1/");
        string ko = null;
        // A GET to an unreachable host reports NoInternetConnection, whereas the POST further down
        // reports GenericError for the same host.
        Assert.False(await new WebApiGet<Raw>("api/app-version") { OK = r => { }, KO = m => ko = m }.Load());
        Assert.Equal(StaticLang.Get("NoInternetConnection"), ko);
    }

    [Fact]
    public async Task RequestSendsItsBodyAndMapsTheAnswer()
    {
        using (var server = new OneAnswerListener(200, "true"))
        {
            App.Instance.ChangeBaseUrl(server.Url);
            var answer = false;
            Assert.True(await new WebApiRequest<bool>("api/logout", new { token = "t" }) { OK = r => answer = r }.Load());
            Assert.True(answer);
            // The POST goes to its path under the base URL, and the anonymous object is sent as
            // JSON with its property names as written.
            Assert.Equal("/api/logout", server.LastPath);
            Assert.Equal("{\"token\":\"t\"}", server.LastBody);
        }
        using (var server = new OneAnswerListener(400, "{\"ModelState\":{\"dto.Email\":[]}}"))
        {
            App.Instance.ChangeBaseUrl(server.Url);
            string ko = null;
            Assert.False(await new WebApiRequest<bool>("api/logout", null) { KO = m => ko = m }.Load());
            Assert.Equal("Error en Email", ko);
        }
        using (var server = new OneAnswerListener(402, "{}"))
        {
            App.Instance.ChangeBaseUrl(server.Url);
            var loggedOut = false;
            string ko = null;
            App.Instance.SetOnLogoutHandler(() => loggedOut = true);
            // On 402 the POST logs out and never calls KO, so ko stays null.
            Assert.False(await new WebApiRequest<bool>("api/logout", null) { KO = m => ko = m }.Load());
            Assert.True(loggedOut);
            Assert.Null(ko);
        }
        App.Instance.ChangeBaseUrl("http://127.0.0.1:1/");
        string unreachable = null;
        Assert.False(await new WebApiRequest<bool>("api/logout", null) { KO = m => unreachable = m }.Load());
        Assert.Equal(StaticLang.Get("GenericError"), unreachable);
    }

    [Fact]
    public async Task FileUploadPostsToTheUploadPathBesideTheBaseUrlAndReportsAnUnreachableHostOrARefusal()
    {
        using var server = new OneAnswerListener(200, "abc.jpg");
        App.Instance.ChangeBaseUrl(server.Url);
        string code = null;
        var upload = new FileUploadRequest(new MemoryStream(new byte[] { 1, 2 })) { OK = c => code = c, KO = m => { } };
        Assert.True(await upload.Upload());
        Assert.Equal("abc.jpg", code);
        // The upload goes to this fixed path under the base URL, with the listener's body handed
        // to OK as the result.
        Assert.Equal("/api/files/xamarin-mobile-upload", server.LastPath);

        App.Instance.ChangeBaseUrl("http://127.0.0.1:1/");
        string ko = null;
        // With an unreachable host the upload returns false and KO gets the generic error.
        Assert.False(await new FileUploadRequest(new byte[] { 1 }) { OK = c => { }, KO = m => ko = m }.Upload());
        Assert.Equal(StaticLang.Get("GenericError"), ko);

        using var refusing = new OneAnswerListener(400, "");
        App.Instance.ChangeBaseUrl(refusing.Url);
        var refused = new FileUploadRequest(new byte[] { 1 }) { OK = c => { }, KO = m => { } };
        Assert.False(await refused.Upload());
        // A 400 with an empty body still yields the generic message from GetBadRequestError.
        Assert.Equal(StaticLang.Get("GenericError"), refused.GetBadRequestError());
    }
}
