using System.Threading;
using static Android.App.AlertDialog;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;

/// <summary>
/// OK is an alias of Display, so both show a single OK button. YesNo and YesNoCancel both get Yes
/// and No.
/// </summary>
public enum MessageBoxButtons { None, Display, OK = Display, YesNo, YesNoCancel }

public enum DialogResult { None, OK, Yes, No, Cancel }

public static class MyMessageBox
{
    public static bool bClicked = false;
    /// <summary>
    /// None shows a toast and returns None at once. Other values need pActivity and block the
    /// caller until a button is clicked.
    /// </summary>
    public static DialogResult Show(string pMessage, Context pActivity = null, string pTitle = "", MessageBoxButtons pButtons = MessageBoxButtons.None, ToastLength duration = ToastLength.Long)
    {
        DialogResult result = DialogResult.None;
        if (pButtons == MessageBoxButtons.None)
        {
            Toast.MakeText(Application.Context, pMessage, duration).Show();
        }
        else
        {
            // bClicked is static and shared by all calls, so it is reset before each dialog.
            bClicked = false;
            Thread dialogThread = new Thread(delegate ()
            {
                // The dialog gets its own looper thread because the calling thread is busy polling
                // below.
                Looper.Prepare();
                Builder alert = new Builder(pActivity);
                alert.SetTitle(pTitle);
                alert.SetMessage(pMessage);
                if (pButtons == MessageBoxButtons.Display)
                {
                    alert.SetPositiveButton("OK", (senderAlert, args) => { result = DialogResult.OK; bClicked = true; });
                }
                else
                {
                    alert.SetPositiveButton("Yes", (senderAlert, args) => { result = DialogResult.Yes; bClicked = true; });
                    alert.SetNegativeButton("No", (senderAlert, args) => { result = DialogResult.No; bClicked = true; });
                }
                if (pButtons == MessageBoxButtons.YesNoCancel)
                {
                    alert.SetNeutralButton("Cancel", (senderAlert, args) => { result = DialogResult.Cancel; bClicked = true; });
                }
                // The dialog cannot be cancelled, so only a button click ends the wait.
                alert.SetCancelable(false);
                alert.Show();
                Looper.Loop();
            });
            dialogThread.Start();
            while (true)
            {
                if (bClicked) break;
                // Each poll waits about 2.5 seconds.
                SystemClock.Sleep(1500);
                Thread.Sleep(1000);
            }
            dialogThread.Abort();
        }
        return result;
    }
}
