using Fenrinia.Core;
using Fenrinia.Modules.Sessions;
using Fenrinia.Server;
using Microsoft.AspNetCore.Builder;

namespace Fenrinia.Tests;

/// <summary>
/// Starts the server stand-in on a free port and points the app's library at it; each test gets
/// the seed's fresh state.
/// </summary>
public abstract class ServerFixture : IAsyncLifetime
{
    protected WebApplication Server;
    protected ServerState State => Server.State();
    protected bool LoggedOut;

    public async Task InitializeAsync()
    {
        Server = await ServerHost.StartAsync();
        App.Instance.ChangeBaseUrl(Server.BaseUrl());
        App.Instance.ChangeCytelixUrl(Server.BaseUrl() + "cytelix/");
        App.Instance.SetOnLogoutHandler(() => LoggedOut = true);
    }

    public async Task DisposeAsync() => await Server.DisposeAsync();

    protected static async Task<UserData> SignIn(string email, string password)
    {
        UserData user = null;
        await new WebApiRequest<UserData>("api/login", new PostRequestModel { Email = email, Password = password }) { OK = u => user = u }.Load();
        return user;
    }

    /// <summary>Signs Ana in and loads her first lot, as the lot picker does.</summary>
    protected static async Task<UserData> LoadAnasLot(int sessionId = 11)
    {
        var user = await SignIn("ana@example.com", "palmas123");
        App.Instance.SetUserData(user);
        Assert.True(await App.Instance.LoadSessionData(sessionId));
        return user;
    }
}
