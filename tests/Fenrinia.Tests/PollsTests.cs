/*
 * Tests the poll screens by opening Polls from the home panel and answering through scripted taps.
 * The checks cover the position and question views, toasts, State.Votes, and the counts kept on
 * each poll in the server state. Poll 1302 is the open two-question poll. AddPoll inserts a
 * one-question poll, 1303, while the app runs, for refresh and notification cases. Answers are
 * posted only after the closing dialog is confirmed, and the results screen shows each option's
 * share within its own question.
 */
using Fenrinia.Core;
using M = Fenrinia.Modules.Polls;

namespace Fenrinia.Tests;

public class PollsTests : DeviceFixture
{
    const string Questions = "Fenrinia.Droid.Modules.Polls.Activity";
    const string Results = "Fenrinia.Droid.Modules.Polls.Status.Detail.Activity";

    /// <summary>Signs Ana in and opens Polls from the home screen.</summary>
    string OpenPolls()
    {
        SignIn();
        // The Polls row is found by its text, so the test does not depend on the panel's order.
        return Do("pick panel_listView " + Phone.Rows("panel_listView").FindIndex(x => x.Contains("Encuestas")));
    }

    string Position => Phone.FindView<Android.Widget.TextView>("textViewPosition").Text;

    string Question => Phone.FindView<Android.Widget.TextView>("textViewTitle").Text;

    /// <summary>
    /// Reads the poll straight from the server state, where posted votes and answer counts land.
    /// </summary>
    M.Raw Poll(int id) => State.Shared.Communications.Polls.Single(x => x.PollId == id);

    /// <summary>A poll the administration adds while the app runs: one question, two options.</summary>
    void AddPoll()
    {
        // Adding to the server's list changes only what it returns on its next read; the app shows
        // the poll after a refresh or a fresh start.
        State.Shared.Communications.Polls.Add(new M.Raw
        {
            PollId = 1303, Title = "Día de limpieza", Members = 2, Questions = 1, CreationDate = new DateTime(2026, 12, 10),
            StartDate = new DateTime(2026, 12, 10), EndDate = new DateTime(2027, 1, 31),
            PollQuestions = new List<M.Questions.Raw>
            {
                new M.Questions.Raw
                {
                    PollQuestionId = 1340, PollId = 1303, Text = "¿Qué sábado?",
                    PollOptions = new List<M.Options.Raw> { new M.Options.Raw { PollOptionId = 1341, Text = "El 19" }, new M.Options.Raw { PollOptionId = 1342, Text = "El 26" } },
                },
            },
        });
    }

    [Fact]
    public void PollsListsTheLotsPollsNewestFirst()
    {
        OpenPolls();
        Assert.Equal(Questions, Screen);
        // The open poll 1302 comes before the older answered poll, and each row ends with the
        // poll's state.
        Assert.Equal(new[] { "Mejoras para 2027 - Abierta", "Horario del gimnasio - Respondida" }, Phone.Rows("polls_listView"));
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void AnOpenPollShowsItsFirstQuestionAndPosition()
    {
        OpenPolls();
        var screen = Do("pick polls_listView 0");
        Assert.Equal(("1 / 2", "¿Qué mejora prefieres?"), (Position, Question));
        Assert.Contains("Mejoras para 2027", screen);
        // All three options start unchecked.
        Assert.Equal(3, Phone.Rows("listView").Count(x => x.Contains("[ ]")));
        // The first question has no previous button.
        Assert.Equal(Android.Views.ViewStates.Gone, Phone.FindView<Android.Widget.Button>("buttonPrevious").Visibility);
        Assert.Equal("Siguiente", Phone.FindView<Android.Widget.Button>("button").Text);
    }

    [Fact]
    public void NextWithoutAnOptionAsksForOneAndStays()
    {
        OpenPolls();
        Do("pick polls_listView 0", "tap button");
        Assert.Contains("Selecciona una opción", Phone.Toasts);
        Assert.Equal("1 / 2", Position);
        // Row 0 of the list does not count as an option: picking it still gives the same toast and
        // no advance.
        Do("pick listView 0", "tap button");
        Assert.Contains("Selecciona una opción", Phone.Toasts);
        Assert.Equal("1 / 2", Position);
    }

    [Fact]
    public void AnsweringEveryQuestionSendsTheAnswersAndOpensTheResults()
    {
        OpenPolls();
        // Row 2 picks the second option of the first question, 1322.
        Do("pick polls_listView 0", "pick listView 2", "tap button");
        Assert.Equal(("2 / 2", "¿Aportarías una cuota extraordinaria?"), (Position, Question));
        Assert.Equal("Aceptar", Phone.FindView<Android.Widget.Button>("button").Text);
        // On the last question the button reads Aceptar and opens a dialog whose message is the
        // poll's title.
        Do("pick listView 1", "tap button");
        Assert.Equal("Mejoras para 2027", Phone.OpenDialog.MessageText);
        Do("dialog positive");
        Assert.Equal(Results, Screen);
        Assert.Contains("Respuestas enviadas", Phone.Toasts);
        Assert.Contains("Ampliar el gimnasio | 100.0% | 1 votos", Phone.Rows("poll_status_listView"));
        // The post holds one option per question, in question order.
        Assert.Equal(new[] { 1322, 1331 }, State.Votes.Single(x => x.PollId == 1302).Options);
        Assert.Equal(1, Poll(1302).Answers);
        Do("back");
        // Once answered, the poll reads Respondida in the list.
        Assert.Equal(new[] { "Mejoras para 2027 - Respondida", "Horario del gimnasio - Respondida" }, Phone.Rows("polls_listView"));
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void CancellingTheClosingDialogSendsNothing()
    {
        OpenPolls();
        Do("pick polls_listView 0", "pick listView 1", "tap button", "pick listView 1", "tap button", "dialog negative");
        // Cancelling the dialog keeps the last question shown.
        Assert.Equal(("2 / 2", Questions), (Position, Screen));
        Assert.DoesNotContain(State.Votes, x => x.PollId == 1302);
    }

    [Fact]
    public void CancellingAOneQuestionPollsDialogShowsNoPreviousButton()
    {
        AddPoll();
        OpenPolls();
        Do("pick polls_listView 0", "pick listView 1", "tap button", "dialog negative");
        // With one question, cancelling the dialog leaves no previous button to show.
        Assert.Equal(("1 / 1", Android.Views.ViewStates.Gone), (Position, Phone.FindView<Android.Widget.Button>("buttonPrevious").Visibility));
    }

    [Fact]
    public void PreviousGoesBackAQuestionShowingItsAnswer()
    {
        OpenPolls();
        Do("pick polls_listView 0", "pick listView 3", "tap button", "tap buttonPrevious");
        Assert.Equal(("1 / 2", "¿Qué mejora prefieres?"), (Position, Question));
        // Going back shows the earlier choice still checked.
        Assert.Contains("[x]  | Más áreas verdes", Phone.Rows("listView"));
        Assert.Equal(Android.Views.ViewStates.Gone, Phone.FindView<Android.Widget.Button>("buttonPrevious").Visibility);
    }

    /// <summary>Answers are kept per question: a changed choice replaces the earlier one in the post.</summary>
    [Fact]
    public void APostHoldsOneAnswerPerQuestion()
    {
        OpenPolls();
        // Question 1 gets row 1 and then row 2; next; question 2 gets row 1; back; question 1 is
        // changed to row 3; next; question 2 is changed to row 2; confirm. Only the final choices,
        // 1323 and 1332, are posted.
        Do("pick polls_listView 0", "pick listView 1", "pick listView 2", "tap button", "pick listView 1", "tap buttonPrevious",
            "pick listView 3", "tap button", "pick listView 2", "tap button", "dialog positive");
        Assert.Equal(Results, Screen);
        Assert.Equal(new[] { 1323, 1332 }, State.Votes.Single(x => x.PollId == 1302).Options);
        // Vote totals across all five options of both questions: only 1323 and 1332 got a vote.
        Assert.Equal(new[] { 0, 0, 1, 0, 1 }, Poll(1302).PollQuestions.SelectMany(q => q.PollOptions).Select(o => o.VotesTotal));
    }

    [Fact]
    public void ARefusedAnswerStaysOnTheQuestions()
    {
        OpenPolls();
        Do("pick polls_listView 0", "pick listView 1", "tap button", "pick listView 1", "tap button");
        // Closing the poll on the server after the answers are chosen makes the post be refused.
        Poll(1302).EndDate = new DateTime(2026, 1, 1);
        Do("dialog positive");
        Assert.Equal(("2 / 2", Questions), (Position, Screen));
        Assert.DoesNotContain(State.Votes, x => x.PollId == 1302);
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public async Task ResultsCountEachOptionsVotesAndPercentageWithinItsQuestion()
    {
        // A second resident votes through the API first, so the results combine two answers.
        var bruno = await ServerFixture.SignIn("bruno@example.com", "cambiame");
        App.Instance.SetUserData(bruno);
        Assert.True(await App.Instance.LoadSessionData(12));
        var answer = new M.PostModel { PollId = 1302, Responses = new List<M.PostItemModel> { new() { PollQuestionId = 1320, PollOptionId = 1321 }, new() { PollQuestionId = 1330, PollOptionId = 1331 } } };
        // Posts the second resident's answer, 1321 and 1331, as a PostModel to the resident polls
        // endpoint.
        Assert.True(await new WebApiRequest<M.Raw>("api/resident/polls", answer, "POST").Load());

        OpenPolls();
        Do("pick polls_listView 0", "pick listView 2", "tap button", "pick listView 1", "tap button", "dialog positive");
        // Question 1 has one vote for 1321 and one for 1322, so each gets 50%; both residents
        // chose 1331 on question 2, so it shows 100% with 2 votes.
        Assert.Equal(new[]
        {
            "¿Qué mejora prefieres?", "Techar la alberca | 50.0% | 1 votos", "Ampliar el gimnasio | 50.0% | 1 votos", "Más áreas verdes | 0.0% | 0 votos",
            "¿Aportarías una cuota extraordinaria?", "Sí | 100.0% | 2 votos", "No | 0.0% | 0 votos",
        }, Phone.Rows("poll_status_listView"));
        Assert.Equal(2, Poll(1302).Answers);
    }

    [Fact]
    public void PullToRefreshReadsThePollsAgain()
    {
        OpenPolls();
        // The poll is added after the list is open, so only the refresh can show it.
        AddPoll();
        Do("refresh polls_swipeRefreshLayout");
        Assert.Contains("Sincronizado", Phone.Toasts);
        // The added poll is the newest, so it heads the list.
        Assert.Equal("Día de limpieza - Abierta", Phone.Rows("polls_listView")[0]);

        Do("pick polls_listView 1", "pick listView 1", "tap button");
        // After the added poll is removed, refreshing the questions screen must keep the position
        // already reached in poll 1302.
        State.Shared.Communications.Polls.RemoveAll(x => x.PollId == 1303);
        Do("refresh swipeRefreshLayout");
        Assert.Contains("Sincronizado", Phone.Toasts);
        Assert.Equal(("2 / 2", "¿Aportarías una cuota extraordinaria?"), (Position, Question));
        Do("back");
        Assert.Equal(new[] { "Mejoras para 2027 - Abierta", "Horario del gimnasio - Respondida" }, Phone.Rows("polls_listView"));
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void AnAnsweredPollOpensItsResults()
    {
        OpenPolls();
        // Row 1 is already answered, so it opens its results instead of its questions.
        Do("pick polls_listView 1");
        Assert.Equal(Results, Screen);
        Assert.Equal(new[] { "¿Qué horario prefieres?", "De 6:00 a 22:00 | 100.0% | 1 votos", "Las 24 horas | 0.0% | 0 votos" }, Phone.Rows("poll_status_listView"));
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void ANewPollsNotificationOpensItsQuestions()
    {
        SignIn();
        AddPoll();
        // Type 110 with Id 1303 makes the panel open that poll's questions directly.
        Do("start Fenrinia.Droid.Modules.Panel.Activity Redirect=true Id=1303 Type=110 SessionId=11");
        Assert.Equal(Questions, Screen);
        Assert.Equal(("1 / 1", "¿Qué sábado?"), (Position, Question));
        Assert.Empty(Phone.Errors);
    }
}
