/*
 * Declares user dialogs: alerts with an optional OK callback, toasts, watchlist name prompts that
 * hand the entered name to a callback, a two-button confirmation, and hiding the watchlist prompt.
 */
using System;

namespace GartaVel.Core.Interfaces
{
    public interface IAlertService
    {
        void ShowAlert(string message, Action<object> okHandler = null, string title = null, string textOk = "Ok");

        void ShowToast(string message);

        void ShowEditWatchlistAlert(string titleWatchlist, Action<string> updateAction, Action cancelAction = null);

        void ShowCreateWatchlistAlert(Action<string> createAction, Action cancelAction = null);

        /// <summary>
        /// Only the title and message are required; button texts default to 'OK' and 'CANCEL', and
        /// either action may be left null.
        /// </summary>
        void ConfirmAlert(string title, string message,
        string titleOk = "OK",
        string titleCancel = "CANCEL",
        Action delteAction = null,
        Action cancelAction = null);

        void HideWatchlistAlert();
    }
}
