using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Graphics;
using Android.Webkit;

namespace ValreDor
{
    public static class GVTab
    {        
        public static MainActivity gvarMain = null ;
        public static frmHistory gvarHistory = null;
        public static Typeface myFont = null ;
        public static string NL = Environment.NewLine;

        public static List<Tile> arrCalls = new List<Tile>();

        /// <summary>
        /// Activities declare these changes as handled, so rotation, keyboard or screen-size
        /// changes do not recreate them and the static references here stay valid.
        /// </summary>
        public const ConfigChanges gvarConfigurationChanges = (ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize);

        // Used to display progress bar and then perform action on Main thread
        // wait for responce
        public static bool TaskCompleted = false;
        public static bool Success = false;
        public static ProgressDialog progress = null;
        public static string ParallelMessage = "";

        /// <summary>
        /// The action must set TaskCompleted to true when it finishes, or the wait loop below never
        /// ends.
        /// </summary>
        public static bool RunParallel(Activity pActivity ,Action pAction, string pMessage)
        {
            // Main (UI) thread
            pActivity.RunOnUiThread(() =>
            {
                TaskCompleted = false;

                // Sub Thread
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        // So we can have a message queue for this thread
                        Looper.Prepare();

                        // Show Progress bar
                        progress = new ProgressDialog(pActivity);
                        progress.SetMessage(pMessage);
                        progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                        progress.SetCanceledOnTouchOutside(false);
                        progress.SetCancelable(false);
                        progress.Show();

                        // Do job
                        pAction.BeginInvoke(a => { pAction.EndInvoke(a); }, null);

                        // Let task running
                        Looper.Loop();

                    }
                    catch (Exception ex)
                    {
                        // A failure while setting up also sets the completion flag, so the waiting
                        // loop still ends.
                        MyMessageBox.Show(ex.Message, pActivity, "Error", MessageBoxButtons.OK);
                        Success = false;
                        TaskCompleted = true;
                    }
                });

                // Start this thread
                thread.Start();

                // Loop for completion
                // Sooner or later thread should be complete
                while (TaskCompleted == false)
                {
                    // Each poll waits about 2.5 seconds (1500 ms plus 1000 ms), so completion can
                    // be noticed that late.
                    SystemClock.Sleep(1500);
                    Thread.Sleep(1000);
                };

                // Abort thread
                thread.Abort();

                // Dismiss progress panel
                progress?.Dismiss();

            });



            return Success;
        }
        /// <summary>
        /// The parent is passed for layout parameters but not attached; AddView then adds the view
        /// with match_parent in both dimensions.
        /// </summary>
        public static View AddViewFromXML(this ViewGroup pParent, int xmlLayout)
        {
            LayoutInflater inflater = (LayoutInflater)pParent.Context.GetSystemService(Context.LayoutInflaterService);
            View ret = inflater.Inflate(xmlLayout, pParent, false);
            ret.Visibility = ViewStates.Visible;
            pParent.AddView(ret, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            return ret ;
        }
        /// <summary>
        /// Only '+', '(', ')', '-' and spaces are removed, so "+1 (555) 123-4567" becomes
        /// "15551234567"; other characters are kept.
        /// </summary>
        public static string CleanPhone(this string text)
        {
            return text.Replace("+", "").Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "").Trim();
        }
       
        /// <summary>
        /// Clears two levels: children and their children. WebViews free memory before disposal,
        /// and errors are swallowed per view so one failure does not stop the rest.
        /// </summary>
        public static void AllClear(this ViewGroup pView)
        {
            try
            {
                for (int i = 0 ; i < pView.ChildCount ; i++)
                {
                    try
                    {
                        // A child that is not a ViewGroup fails this cast; the catch skips its
                        // inner loop, but it is still disposed below.
                        ViewGroup child = (ViewGroup) pView.GetChildAt(i);
                        for (int j = 0; j < child.ChildCount; j++)
                        {
                            try
                            {
                                if (child.GetChildAt(j) is WebView) ((WebView) child.GetChildAt(j)).FreeMemory();
                                child.GetChildAt(j).Dispose();
                            }
                            catch { }
                        }

                        child.RemoveAllViews();

                    }
                    catch { }
                    if (pView.GetChildAt(i) is WebView) ((WebView)pView.GetChildAt(i)).FreeMemory();
                    pView.GetChildAt(i).Dispose();
                }

                    pView.RemoveAllViews();

            }
            catch(Exception ) {
            }
            finally
            {
                // Runs whether or not clearing failed.
                System.GC.Collect();
            }

        }
    }
}
