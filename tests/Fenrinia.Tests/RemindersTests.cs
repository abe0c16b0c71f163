/*
 * Tests creating, viewing, editing and deleting reminders for lot 1 through the reminder screens.
 * Each check looks at both the list rows and the ResidentAlerts the server keeps for that lot,
 * read through Alerts. Rows are found by their title text, and the detail's edit and delete menu
 * appears only on some reminders. Refused inputs and failed requests end in dialogs, and the test
 * checks that the stored alerts stay unchanged.
 */
using Android.Widget;
using Domain;
using Alert = Fenrinia.Modules.Residents.Alerts.Raw;

namespace Fenrinia.Tests;

public class RemindersTests : DeviceFixture
{
    /// <summary>
    /// A live list in the server state: adding or removing here changes what the server returns
    /// next.
    /// </summary>
    List<Alert> Alerts => State.Lots.First(l => l.Lot.LotId == 1).Collections.Activities.ResidentAlerts;

    /// <summary>Signs Ana in on lot 1 and opens Reminders from the home screen.</summary>
    string OpenReminders()
    {
        SignIn();
        return Do("pick panel_listView " + Phone.Rows("panel_listView").FindIndex(r => r.EndsWith("Recordatorios")));
    }

    /// <summary>Opens the reminder of that title from the list.</summary>
    string Open(string title) => Do("pick listview " + Phone.Rows("listview").FindIndex(r => r.StartsWith(title + " |")));

    [Fact]
    public void RemindersListTheLotsRemindersWithTitleAndDate()
    {
        OpenReminders();
        Assert.Equal("Fenrinia.Droid.Modules.Reminders.Activity", Screen);
        var rows = Phone.Rows("listview");
        Assert.Contains("Pagar la luz | 20 - diciembre - 2026 09:00", rows);
        Assert.Contains("Pagar el agua | 22 - diciembre - 2026 09:00", rows);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void OtroShowsItsTitleFieldAndAnEmptyTitleSendsNothing()
    {
        OpenReminders();
        // Type position 0 is the custom type, which shows the title field.
        Do("tap floatButton", "pick NotificationTypeSpinner 0");
        Assert.Equal(Android.Views.ViewStates.Visible, Phone.FindView<EditText>("CustomReminderTitle").Visibility);
        Do("tap DateTextView", "date 2026-12-20", "time 10:30", "tap SendButton");
        Assert.Equal("Escribe un título para el recordatorio.", Phone.OpenDialog.MessageText);
        // Still only the two seeded alerts, so nothing was posted.
        Assert.Equal(2, Alerts.Count);
    }

    [Fact]
    public void ANewReminderSharedWithACohabitantIsPostedAndListed()
    {
        OpenReminders();
        Do("tap floatButton", "pick NotificationTypeSpinner 2", "tap DateTextView", "date 2026-12-20", "time 10:30",
            "pick PeriodicitySpinnet 1", "tap shareReminder");
        // The contact list shows the lot's residents; the signed-in resident's own row stays
        // unticked.
        var screen = Do("pick ContactList " + Phone.Rows("ContactList").FindIndex(r => r.EndsWith("Bruno Díaz Ruiz")));
        Assert.Contains("[x]  | Bruno Díaz Ruiz", screen);
        Assert.Contains("[ ]  | Ana López García", screen);
        Do("tap SendButton");

        // A shared reminder is posted once per resident, for the owner 11 and the chosen 12, with
        // the same type, periodicity and date.
        var posted = Alerts.Where(a => a.Title == "Recibo de agua").OrderBy(a => a.ResidentId).ToList();
        Assert.Equal(new[] { 11, 12 }, posted.Select(a => a.ResidentId));
        Assert.All(posted, a =>
        {
            Assert.Equal(ResidentAlertTypes.Water, a.ResidentAlertType);
            Assert.Equal(PeriodicityTypes.Monthly, a.Periodicity);
            Assert.Equal(new DateTime(2026, 12, 20, 10, 30, 0), a.ScheduleDate);
        });
        Assert.Equal("Fenrinia.Droid.Modules.Reminders.Activity", Screen);
        Assert.Contains("Recibo de agua | 20 - diciembre - 2026 10:30", Phone.Rows("listview"));
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void SharingSwitchedOffAgainSharesWithNobody()
    {
        OpenReminders();
        // Switching sharing off again after picking a contact drops that choice, so only the
        // owner's alert is posted.
        Do("tap floatButton", "tap DateTextView", "date 2026-12-20", "time 10:30", "tap shareReminder", "pick ContactList 1",
            "tap shareReminder", "tap SendButton");
        Assert.Equal(new[] { 11 }, Alerts.Where(a => a.Title == "Recibo de luz").Select(a => a.ResidentId));
    }

    [Fact]
    public void TappingAReminderShowsItReadOnlyWithItsOwnersMenu()
    {
        OpenReminders();
        var screen = Open("Pagar la luz");
        Assert.Equal("Fenrinia.Droid.Modules.Reminders.Get.Activity", Screen);
        Assert.Contains("NotificationTypeSpinner TextView \"Tipo: Recibo de luz\"", screen);
        Assert.Contains("PeriodicitySpinnet TextView \"Periodicidad: Mensualmente\"", screen);
        // The fields are read only, and the date cannot be tapped.
        Assert.False(Phone.FindView<TextView>("DateTextView").Enabled);
        Assert.Contains("action_edit", screen);
        Assert.Contains("action_delete", screen);
    }

    [Fact]
    public void AnotherResidentsReminderHasNoEditOrDeleteMenu()
    {
        OpenReminders();
        // This reminder belongs to another resident of the lot.
        var screen = Open("Pagar el agua");
        Assert.DoesNotContain("action_edit", screen);
        Assert.DoesNotContain("action_delete", screen);
    }

    [Fact]
    public void EditChangesTheTitleAndPeriodicityOnTheServer()
    {
        OpenReminders();
        Open("Pagar la luz");
        // Type position 0 is the custom type, whose text becomes the title; periodicity position 2
        // gives Weekly.
        Do("menu action_edit", "pick type_reminder 0", "type other_reminder_type Luz de enero", "pick periodicity_remember 2", "tap send_reminder");

        var alert = Alerts.Single(a => a.ResidentAlertId == 1901);
        Assert.Equal("Luz de enero", alert.Title);
        Assert.Equal(PeriodicityTypes.Weekly, alert.Periodicity);
        Assert.Equal("Fenrinia.Droid.Modules.Reminders.Activity", Screen);
        Assert.Contains("Luz de enero | 20 - diciembre - 2026 09:00", Phone.Rows("listview"));
        Assert.Contains("Periodicidad: Semanalmente", Open("Luz de enero"));
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void EditPreselectsTheTypeAndPeriodicityTheirMappingsGive()
    {
        // A custom daily alert is added on the server before the list opens, to check which
        // spinner positions those values map to.
        Alerts.Add(new Alert { ResidentAlertId = 1903, ResidentId = 11, Title = "Gimnasio", ScheduleDate = new DateTime(2026, 12, 21, 7, 0, 0),
            ResidentAlertType = ResidentAlertTypes.Custom, Periodicity = PeriodicityTypes.Daily });
        OpenReminders();
        Assert.Contains("Tipo: Otro", Open("Gimnasio"));
        Assert.Equal(Android.Views.ViewStates.Visible, Phone.FindView<TextView>("OtherReminder").Visibility);
        Do("menu action_edit");
        // Custom maps to type position 0 and Daily to periodicity position 1, and the custom title
        // fills the text field.
        Assert.Equal(0, Phone.FindView<Spinner>("type_reminder").SelectedItemPosition);
        Assert.Equal(1, Phone.FindView<Spinner>("periodicity_remember").SelectedItemPosition);
        Assert.Equal("Gimnasio", Phone.FindView<EditText>("other_reminder_type").Text);

        Do("back", "back");
        Open("Pagar la luz");
        Do("menu action_edit");
        // The seeded monthly electricity reminder maps to type position 1 and periodicity position
        // 3.
        Assert.Equal(1, Phone.FindView<Spinner>("type_reminder").SelectedItemPosition);
        Assert.Equal(3, Phone.FindView<Spinner>("periodicity_remember").SelectedItemPosition);
    }

    [Fact]
    public void EditWithAnEmptyTitleShowsTheServersErrorAndChangesNothing()
    {
        OpenReminders();
        Open("Pagar la luz");
        // Switching to the custom type without typing a title sends an empty title.
        Do("menu action_edit", "pick type_reminder 0", "tap send_reminder");
        Assert.Equal("Error", Phone.OpenDialog.TitleText);
        // The stored title is unchanged after the refusal.
        Assert.Equal("Pagar la luz", Alerts.Single(a => a.ResidentAlertId == 1901).Title);
    }

    [Fact]
    public void DeleteAsksThenRemovesTheReminderOnTheServerAndFromTheList()
    {
        OpenReminders();
        Open("Pagar la luz");
        Do("menu action_delete");
        Assert.Equal("Eliminar recordatorio", Phone.OpenDialog.TitleText);
        Do("dialog positive");

        Assert.DoesNotContain(Alerts, a => a.ResidentAlertId == 1901);
        Assert.Equal("Fenrinia.Droid.Modules.Reminders.Activity", Screen);
        Assert.DoesNotContain(Phone.Rows("listview"), r => r.StartsWith("Pagar la luz"));
        Assert.Contains("Recordatorio eliminado", Phone.Toasts);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void DeletingAReminderGoneFromTheServerShowsTheErrorAsMessage()
    {
        OpenReminders();
        Open("Pagar la luz");
        // The alert is removed on the server after the detail has opened, so the delete fails.
        Alerts.RemoveAll(a => a.ResidentAlertId == 1901);
        Do("menu action_delete", "dialog positive");
        Assert.Equal("Error", Phone.OpenDialog.TitleText);
        Assert.Equal("No se encontró el registro", Phone.OpenDialog.MessageText);
        // After the failed delete, the detail screen stays open.
        Assert.Equal("Fenrinia.Droid.Modules.Reminders.Get.Activity", Screen);
    }

    [Fact]
    public void AReminderNotificationOpensTheNewReminder()
    {
        SignIn();
        // This alert exists only on the server; the notification start must fetch it to open the
        // detail.
        Alerts.Add(new Alert { ResidentAlertId = 1904, ResidentId = 11, Title = "Cable compartido", ScheduleDate = new DateTime(2026, 12, 29, 8, 0, 0),
            ResidentAlertType = ResidentAlertTypes.CableTV, CreationDate = new DateTime(2026, 12, 14) });
        var screen = Do("start Fenrinia.Droid.Modules.Panel.Activity Redirect=true Id=1904 Type=51 SessionId=11");
        Assert.Equal("Fenrinia.Droid.Modules.Reminders.Get.Activity", Screen);
        Assert.Contains("Tipo: Recibo de cable", screen);
        Assert.Empty(Phone.Errors);
    }
}
