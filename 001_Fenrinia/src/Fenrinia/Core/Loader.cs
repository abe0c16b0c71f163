/*
 * Runs resident sync requests and writes the results into App.Instance, returning the request's
 * success flag. Each method builds a WebApiGet whose OK callback updates DataBag or the user data
 * and whose KO callback is the App logger captured when the request is built. LoadEverything
 * chains a user reload and a session reload.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Fenrinia.Modules.AppSync;
using Fenrinia.Modules.Events;

namespace Fenrinia.Core
{
    public class Loader
    {
        public async Task<bool> LoadPayments()
        {
            return await new WebApiGet<PaymentsOutput>("api/v2/resident/sync/payments")
            {
                OK = (response =>
                {
                    App.Instance.DataBag.UpdatePayments(response);
                }),
                KO = App.Instance.Log,
            }.Load();
        }
        public async Task<bool> LoadSettlement()
        {
            return await new WebApiGet<SettlementOutput>("api/v2/resident/sync/settlement")
            {
                OK = (response =>
                {
                    App.Instance.DataBag.UpdateSettlement(response);
                }),
                KO = App.Instance.Log,
            }.Load();
        }
        /// <summary>
        /// DataBag must be loaded. An event already present there counts as success with no
        /// request. Otherwise the fetched raw event is cooked in the OK callback.
        /// </summary>
        public async Task<bool> LoadEvent(int id)
        {
            var event_ = App.Instance.DataBag.Events.GetById(id);
            if (event_ != null) return true;
            return await new WebApiGet<Raw>("api/v2/resident/events/" + id)
            {
                OK = (raw =>
                {
                    raw.Cook();
                }),
                KO = App.Instance.Log,
            }.Load();
        }
        public async Task<bool> LoadUserData()
        {
            var action = new WebApiGet<UserData>("api/v2/resident/session");
            action.OK = (userData =>
            {
                App.Instance.SetUserData(userData);
            });
            action.KO = App.Instance.Log;
            return await action.Load();
        }
        /// <summary>
        /// The session id is read first because LoadUserData replaces UserData; LoadSessionData
        /// then finds the same session again in the new data. CurrentSession must be set.
        /// </summary>
        public async Task<bool> LoadEverything()
        {
            var currentSessionId = App.Instance.CurrentSession.SessionId;

            if (!await App.Instance.Loader.LoadUserData()) return false;
            return await App.Instance.LoadSessionData(currentSessionId);
        }
    }
}
