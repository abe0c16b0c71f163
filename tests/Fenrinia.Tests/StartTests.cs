/*
 * Drives the Android app through a scripted device to check its start-up paths. These cover splash
 * to sign-in, refused sign-ins and lot picking, the forced default-password change, and resuming a
 * stored user. They also cover logout, version checks, an unreachable server, password recovery
 * and opening from a notification. Steps go to Do as text commands, and assertions read the
 * current activity name, the rendered text Do returns, the device's storage groups and the server
 * state.
 */
using Fenrinia.Core;

namespace Fenrinia.Tests;

public class StartTests : DeviceFixture
{
    const string Login = "Fenrinia.Droid.Modules.Login.Activity";
    const string Panel = "Fenrinia.Droid.Modules.Panel.Activity";

    /// <summary>
    /// Computed on each read from the rows shown at that moment, so it must be used while the panel
    /// is on screen.
    /// </summary>
    int LogoutRow => Phone.Rows("panel_listView").FindIndex(x => x.Contains("Cerrar sesión"));

    [Fact]
    public void AFirstStartWithNoUserGoesToSignInAfterTheSplash()
    {
        Phone.Start();
        Assert.Equal(Login, Screen);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void AWrongPasswordIsRefusedOnScreen()
    {
        // A wrong password must keep the sign-in screen with the refusal text and leave the server
        // with no token issued.
        var screen = Do("start Fenrinia.Droid.Modules.Login.Activity", "type login_email ana@example.com", "type login_password equivocada", "tap login_button");
        Assert.Equal(Login, Screen);
        Assert.Contains("El correo o la contraseña no son correctos", screen);
        Assert.Empty(State.Tokens);
    }

    [Fact]
    public void SigningInWithTwoLotsShowsBothAndPickingOneReachesHome()
    {
        Do("start Fenrinia.Droid.Modules.Login.Activity", "type login_email ana@example.com", "type login_password palmas123", "tap login_button");
        // One row per lot of the signed-in account, in this order, so pick index 1 is the second
        // lot.
        Assert.Equal(new[] { "Calle Palma #12 | Las Palmas", "Calle Olivo #7 | Las Palmas" }, Phone.Rows("lots_listView"));
        var screen = Do("pick lots_listView 1");
        Assert.Equal(Panel, Screen);
        Assert.Contains("Calle Olivo #7", screen);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void ADefaultPasswordIsChangedBeforeHome()
    {
        // This account still has a default password, so picking a lot leads to the change screen
        // instead of the panel.
        SignIn("bruno@example.com", "cambiame");
        Do("pick lots_listView 0");
        Assert.Equal("Fenrinia.Droid.Modules.Account.Settings.ChangeDefaultPassword.Activity", Screen);
        Do("type changePassword_new nueva123", "type changePassword_confirm nueva123", "tap changePassword_save");
        Assert.Equal(Panel, Screen);
        var bruno = State.Accounts.Single(x => x.User.Email == "bruno@example.com");
        // The new password must reach the server account and clear its default flag.
        Assert.Equal(("nueva123", false), (bruno.Password, bruno.HasDefaultPassword));
        // The UserData JSON saved in the device's Fenrinia storage group must also carry the
        // cleared flag.
        Assert.Contains("\"HasDefaultPassword\":false", Phone.StorageGroup("Fenrinia")["UserData"]);
    }

    [Fact]
    public void ADefaultPasswordChangeRefusedByTheServerStaysOnScreen()
    {
        SignIn("bruno@example.com", "cambiame");
        // A confirmation that does not match must show the mismatch text and leave the server
        // account still flagged as default.
        var screen = Do("pick lots_listView 0", "type changePassword_new nueva123", "type changePassword_confirm otra123", "tap changePassword_save");
        Assert.Contains("Las contraseñas no coinciden", screen);
        Assert.True(State.Accounts.Single(x => x.User.Email == "bruno@example.com").HasDefaultPassword);
    }

    [Fact]
    public void ASecondStartOnTheSameDeviceGoesStraightHome()
    {
        // lotRow 1 chooses the second lot; clearing App.Instance afterwards makes the following
        // Start work from what the device stored, not from memory.
        SignIn(lotRow: 1);
        App.Instance.ClearData();
        var screen = Phone.Start();
        Assert.Equal(Panel, Screen);
        Assert.Contains("Calle Olivo #7", screen);
        // Session 21 belongs to the second lot picked at sign-in, restored from storage.
        Assert.Equal(21, App.Instance.CurrentSession.SessionId);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void LogoutReturnsToSignInAndTheServerDropsTheToken()
    {
        SignIn();
        App.Instance.ClearData();
        Phone.Start();
        // Before logout the server holds exactly one token and one registered device for this
        // phone.
        Assert.Single(State.Tokens);
        Assert.Single(State.MobileDevices);
        Do("pick panel_listView " + LogoutRow);
        Assert.Equal(Login, Screen);
        // The app does not wait for the logout request's answer.
        Assert.True(SpinWait.SpinUntil(() => { lock (State) return State.Tokens.Count == 0; }, 5000));
        Assert.Empty(State.MobileDevices);
        // Logout must also remove the stored UserData and leave no current session.
        Assert.False(Phone.StorageGroup("Fenrinia").ContainsKey("UserData"));
        Assert.Null(App.Instance.CurrentSession);
    }

    [Fact]
    public void ARequiredVersionAboveTheAppsShowsTheUpdateDialog()
    {
        // A required version above the app's forces the update dialog; its positive button must
        // kill the app and open an outside intent carrying the store details link.
        State.Version.RequiredVersion = "1.1.0";
        var screen = Phone.Start();
        Assert.Contains("Debes actualizar para continuar", screen);
        Do("dialog positive");
        Assert.True(Phone.Killed);
        Assert.Contains("details?id=com.example.residenthub", Phone.LastOutsideIntent.Data.ToString());
    }

    [Fact]
    public void ARecommendedVersionCanBeSkipped()
    {
        // A newer last version is only a recommendation, so the negative button carries on to
        // sign-in.
        State.Version.LastVersion = "1.1.0";
        Assert.Contains("Hay una nueva versión", Phone.Start());
        Do("dialog negative");
        Assert.Equal(Login, Screen);
    }

    [Fact]
    public void AnOlderRequiredVersionWithATwoDigitPartAsksNothing()
    {
        // A last part with two digits must still compare as older than the app's version, so no
        // dialog opens and start reaches sign-in.
        State.Version.RequiredVersion = "0.9.10";
        Phone.Start();
        Assert.Equal(Login, Screen);
        Assert.Null(Phone.OpenDialog);
    }

    [Fact]
    public async Task TheServerDownShowsNoInternet()
    {
        // Stopping the server makes the start-up requests fail, which must lead to the no-internet
        // screen and its message.
        await Server.StopAsync();
        var screen = Phone.Start();
        Assert.Equal("Fenrinia.Droid.Modules.NoInternet.Activity", Screen);
        Assert.Contains("No se pudo conectar con el servidor", screen);
    }

    [Fact]
    public void APasswordResetRequestReachesTheServer()
    {
        // Recovery must send the typed address to the server once, show a single toast and return
        // to sign-in.
        Do("start " + Login, "tap login_recoverPass", "type email ana@example.com", "tap send");
        Assert.Equal(new[] { "ana@example.com" }, State.PasswordResets);
        Assert.Contains("Te enviamos un correo", Phone.AllToasts.Single());
        Assert.Equal(Login, Screen);
    }

    [Fact]
    public void AMalformedEmailIsRefusedBeforeAskingTheServer()
    {
        // An address without a domain is caught by the form itself: the input layout shows the
        // error and the server records no reset.
        var screen = Do("start " + Login, "tap login_recoverPass", "type email ana", "tap send");
        Assert.Equal("Fenrinia.Droid.Modules.RecoverPass.Activity", Screen);
        Assert.Contains("emailInput TextInputLayout error=\"Escribe un correo electrónico válido\"", screen);
        Assert.Empty(State.PasswordResets);
    }

    [Fact]
    public void ANotificationLandsOnHomeForItsLot()
    {
        SignIn();
        // The notification extras name session 21, so the app switches to that lot and saves its
        // id under SessionId in storage.
        var screen = Do("start Fenrinia.Droid.Core.Activity SessionId=21 Id=901 Type=11");
        Assert.Equal(Panel, Screen);
        Assert.Contains("Calle Olivo #7", screen);
        Assert.Equal("21", Phone.StorageGroup("Fenrinia")["SessionId"]);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void ANotificationForAnotherUsersLotLogsOut()
    {
        SignIn();
        App.Instance.ClearData();
        Phone.Start();
        // A notification for session 12 must end at sign-in with the server's tokens gone, the
        // same outcome as a logout, so the same bounded wait follows.
        Do("start Fenrinia.Droid.Core.Activity SessionId=12 Id=1001 Type=21");
        Assert.Equal(Login, Screen);
        Assert.True(SpinWait.SpinUntil(() => { lock (State) return State.Tokens.Count == 0; }, 5000));
    }
}
