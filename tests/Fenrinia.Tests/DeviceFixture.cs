using AndroidStub;

namespace Fenrinia.Tests;

/// <summary>
/// The app on a fresh phone stand-in against the server stand-in, driven by the device's commands.
/// </summary>
public abstract class DeviceFixture : ServerFixture, IAsyncLifetime
{
    protected Device Phone;

    async Task IAsyncLifetime.InitializeAsync()
    {
        await InitializeAsync();
        Fenrinia.Core.App.Instance.ClearData();
        Phone = new Device(typeof(Fenrinia.Droid.BaseActivity).Assembly);
    }

    async Task IAsyncLifetime.DisposeAsync()
    {
        Phone.Dispose();
        await DisposeAsync();
    }

    /// <summary>Runs the console lines in order ("section NAME" opens a home section) and returns the last screen.</summary>
    protected string Do(params string[] lines)
    {
        var screen = Phone.ScreenText;
        foreach (var line in lines)
        {
            if (line.StartsWith("section "))
            {
                screen = OpenSection(line.Substring(8));
                continue;
            }
            screen = Phone.Execute(line);
            Assert.DoesNotContain("\n! ", "\n" + screen.Split('\n')[0]);
        }
        return screen;
    }

    protected string Screen => Phone.CurrentActivity?.GetType().FullName;

    /// <summary>Opens the home screen's section of that name.</summary>
    protected string OpenSection(string name)
    {
        var row = Phone.Rows("panel_listView").FindIndex(r => r.EndsWith("| " + name));
        Assert.True(row >= 0, name + " is not a section");
        return Do("pick panel_listView " + row);
    }

    /// <summary>Opens the sign-in screen (as the splash does for a new phone), signs in and picks a lot.</summary>
    protected string SignIn(string email = "ana@example.com", string password = "palmas123", int lotRow = 0)
    {
        Do("start Fenrinia.Droid.Modules.Login.Activity", "type login_email " + email, "type login_password " + password, "tap login_button");
        return email == "ana@example.com" ? Do("pick lots_listView " + lotRow) : Phone.ScreenText;
    }
}
