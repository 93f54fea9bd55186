using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Views;


namespace ValreDor
{
    [Activity(Theme = "@style/Theme.Transparent", Label = "Any WhatsApp", MainLauncher = false, Icon = "@drawable/logo", ConfigurationChanges = GVTab.gvarConfigurationChanges)]
    public class frmHistory : Activity, ActivityCompat.IOnRequestPermissionsResultCallback
    {
        /// <summary>
        /// Identifies this request when permission results come back.
        /// </summary>
        const int APP_REQUEST = 4547;
        LinearLayout pnlHistory;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestWindowFeature(WindowFeatures.NoTitle);
            // Unlike the main screen, touching outside closes this one.
            SetFinishOnTouchOutside(true);
        
            SetContentView(Resource.Layout.activity_call);

            GVTab.gvarHistory = this;
            LinearLayout pnl = FindViewById<LinearLayout>(Resource.Id.pnlMain);
            TextView lblTitle = FindViewById<TextView>(Resource.Id.lblTitle);           
            pnlHistory = FindViewById<LinearLayout>(Resource.Id.pnlHistory);
  
            // Set Typefaces
            lblTitle.Typeface = GVTab.myFont ;

            pnl.SetMinimumWidth((int)(Resources.DisplayMetrics.WidthPixels * 0.95));
            // 90% of the screen height, e.g. 1920 px gives 1728.
            pnl.SetMinimumHeight((int)(Resources.DisplayMetrics.HeightPixels * 0.90));

            // From API 23 the call log permission is granted at run time; below that it is granted
            // at install.
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadCallLog) != Permission.Granted)
                {
                    MyMessageBox.Show("Please grant Call Log permission.");

                    ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.ReadCallLog }, APP_REQUEST);
                    // StartApp runs later from OnRequestPermissionsResult, once access is granted.
                    return;
                }
                else
                {
                    StartApp();
                }
            }
            else
            {
                StartApp();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode == APP_REQUEST)
            {
                // Checks the current permission state directly instead of reading grantResults.
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadCallLog) == Permission.Granted)
                {
                    StartApp();
                }
                else
                {
                    // Yes asks again, which calls back into this method; No closes the screen.
                    DialogResult result =  MyMessageBox.Show("Permission require to ONLY show recent call list." + GVTab.NL + GVTab.NL +"Yes: Proceed"+GVTab.NL+ "No: Cancel", this, "Call Log Permission Required.", MessageBoxButtons.YesNo);
                    if (result == DialogResult.Yes)
                        ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.ReadCallLog }, APP_REQUEST);
                    else
                        Finish();   
                }
            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        void StartApp()
        {
            // Calls are cached in a static list, so the log is read only while that list is empty;
            // later openings reuse the same tiles.
            if (GVTab.arrCalls.Count == 0 )
            {
                pnlHistory.RemoveAllViews();
                GVTab.RunParallel(this, ReadLogs, "Reading call history, wait...");
            }

            if (pnlHistory.ChildCount == 0)
            {
                foreach(Tile tile in GVTab.arrCalls)
                {
                    // A cached tile may still be attached to an earlier panel. Android refuses to
                    // add a view that already has a parent, so the old parent is emptied first.
                    if  (tile.Parent != null) (tile.Parent as ViewGroup).RemoveAllViews();   
                    pnlHistory.AddView(tile);

                }
            }
        }

        void ReadLogs()
        {

            try
            {
                // Newest first, so the first row seen for a number is its latest call.
                String strOrder = CallLog.Calls.Date + " DESC";
                Android.Net.Uri callUri = Android.Net.Uri.Parse("content://call_log/calls");  
                Android.Database.ICursor c = ContentResolver.Query(callUri, null, null, null, strOrder);
                
                int iRow = 0;

                List<string> arrNumbers = new List<string>();    

                while (c.MoveToNext())
                {
                    string number = c.GetString(c.GetColumnIndex(CallLog.Calls.Number));
                    // Repeated numbers are skipped, which keeps one tile per number.
                    if (!arrNumbers.Contains(number))
                    {
                        arrNumbers.Add(number);

                        string name = c.GetString(c.GetColumnIndex(CallLog.Calls.CachedName));
                        string date = c.GetString(c.GetColumnIndex(CallLog.Calls.Date));
                        Android.Icu.Text.SimpleDateFormat formatter = new Android.Icu.Text.SimpleDateFormat("dd-MMM-yy HH:mm");
                        // The Date column holds milliseconds since the epoch.
                        string DateString = formatter.Format(new Java.Util.Date(long.Parse(date)));
                        string type = c.GetString(c.GetColumnIndex(CallLog.Calls.Type));
                        string isNew = c.GetString(c.GetColumnIndex(CallLog.Calls.New));
                        string duration = c.GetString(c.GetColumnIndex(CallLog.Calls.Duration));

                        Tile tile = new Tile(this, number, name, type, DateString);
                        GVTab.arrCalls.Add(tile);
                        iRow++;
                        // iRow is incremented before the check, so reading stops after 101 tiles.
                        if (iRow > 100) break;
                    }
                }
            }
            catch (Exception ex)
            {
                // This runs on a worker thread, so the message is posted to the UI thread.
                RunOnUiThread(() => MyMessageBox.Show(ex.Message));
            }

            // Set even after a failure, so the wait in RunParallel ends.
            GVTab.TaskCompleted = true;
        }
      
    
    }
}
