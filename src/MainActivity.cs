using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Support.Design.Widget;
using Android.Graphics;
using Android.Text;

namespace ValreDor
{
    /// <summary>
    /// Launcher activity; the transparent theme keeps it dialog-like over the previous screen.
    /// </summary>
    [Activity(Theme = "@style/Theme.Transparent", Label = "Any WhatsApp", MainLauncher = true, Icon = "@drawable/logo", ConfigurationChanges = GVTab.gvarConfigurationChanges)]
    public class MainActivity : Activity
    {
        TextInputEditText txtISD;
        TextInputEditText txtPhone;
        ImageView btnShare;
        ImageView btnSend;
        ImageView btnHistory;
        ImageView btnPaste;
        TextView lblWebsite;
     
        /// <summary>
        /// Minimum length of the phone field. It drives the text colour, the send icon and the
        /// check in openWhatsApp.
        /// </summary>
        int maxlength = 8;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetFinishOnTouchOutside(false);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.activity_main);
            GVTab.gvarMain = this;
          
            GVTab.myFont = Typeface.CreateFromAsset(Resources.Assets, "font.TTF");

            // Set Views
            LinearLayout lay = FindViewById<LinearLayout>(Resource.Id.pnlMain);
            TextView lblTitle = FindViewById<TextView>(Resource.Id.lblTitle);
            txtISD = FindViewById<TextInputEditText>(Resource.Id.txtISD);
            txtPhone = FindViewById<TextInputEditText>(Resource.Id.txtPhone);
            btnShare = FindViewById<ImageView>(Resource.Id.btnShare);
            btnSend = FindViewById<ImageView>(Resource.Id.btnSend);
            btnHistory = FindViewById<ImageView>(Resource.Id.btnHistory);
            btnPaste = FindViewById<ImageView>(Resource.Id.btnPaste);
            lblWebsite = FindViewById<TextView>(Resource.Id.lblWebsite);
            // 95% of the screen width, e.g. 1080 px gives 1026.
            lay.SetMinimumWidth((int)(Resources.DisplayMetrics.WidthPixels * 0.95));
            txtISD.SetMaxWidth(500);

            // The history click handler stays wired, but the button is not shown.
            btnHistory.Visibility = Android.Views.ViewStates.Gone;

            // Set Typefaces
            lblTitle.Typeface = GVTab.myFont ;
            txtISD.Typeface = GVTab.myFont;
            txtPhone.Typeface = GVTab.myFont;

            btnSend.Click += BtnSend_Click;
            btnHistory.Click += BtnHistory_Click;
            btnShare.Click += BtnShare_Click;
            lblWebsite.Click += LblWebsite_Click;
            btnPaste.Click += BtnPaste_Click;

            txtISD.AfterTextChanged += (object a, AfterTextChangedEventArgs e) =>
            {
                // Tomato marks an invalid field and Teal a valid one.
                txtISD.SetTextColor(txtISD.Text == "" ? Color.Tomato : Color.Teal);
                CheckValid();   
            };
            
            txtPhone.AfterTextChanged += (object a, AfterTextChangedEventArgs e) =>
            {
                txtPhone.SetTextColor(txtPhone.Text.Length < maxlength ? Color.Tomato : Color.Teal);
                CheckValid();
            };

            // Get Last used ISD
            if (System.IO.File.Exists(this.FilesDir +"/isd") == true) txtISD.Text = System.IO.File.ReadAllText(this.FilesDir + "/isd");
        }

        private void BtnPaste_Click(object sender, EventArgs e)
        {
            try
            {
                ClipboardManager manager = (ClipboardManager)GetSystemService(Context.ClipboardService);

                if ( manager.HasPrimaryClip)
                {
                    // Only the first clip item is read. A non-text clip gives null here, so
                    // CleanPhone throws and the catch shows the message.
                    ClipData.Item number = manager.PrimaryClip.GetItemAt(0);
                    string s = number.Text.CleanPhone();

                    long l = 0;
                    // After cleaning, the text must parse as a long and be longer than maxlength,
                    // so at least 9 digits; more than 19 digits fail to parse.
                    if (long.TryParse(s, out l) && s.Length > maxlength)
                    {
                        // With 9 or 10 digits the ISD field is prepended, e.g. "44" + "7911123456"
                        // gives "447911123456".
                        if (s.Length <= 10) s = txtISD.Text + s;   // Copied without ISD, take it from the text box

                        Intent intent = new Intent(Intent.ActionView);
                        // The send link takes the full number, with the country code and no plus
                        // sign.
                        intent.SetData(Android.Net.Uri.Parse("http://api.whatsapp.com/send?phone=" + s));
                        this.StartActivity(intent);
                    }
                    else
                    {
                        MyMessageBox.Show("Number copied in clipboard is not valid ");
                    }
                }
                else
                {
                    MyMessageBox.Show("Number not copied in clipboard");
                }
            }
            catch (Exception ex)
            {
                MyMessageBox.Show(ex.Message);
            }
        }

        void LblWebsite_Click(object sender, EventArgs e)
        {
            try
            {
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://www.valredor.com"));
                this.StartActivity(intent);
            }
            catch (Exception ex)
            {
                MyMessageBox.Show(ex.Message);
            }
        }

        void BtnShare_Click(object sender, EventArgs e)
        {
            // Share Link
            try
            {
                string message = "A great app for Whatsapp http://www.valredor.com"+ GVTab.NL;
                Intent intent = new Intent(Intent.ActionSend);
                intent.SetType("text/plain");
                intent.PutExtra(Intent.ExtraSubject, "Any WhatsApp");
                intent.PutExtra(Intent.ExtraText, message);
                StartActivity(Intent.CreateChooser(intent, "Tell Friend about Any WhatsApp"));
            }
            catch (Exception ex)
            {
                MyMessageBox.Show("Error: " + ex.Message);
            }
        }

        void BtnHistory_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(frmHistory));
        }

        private void BtnSend_Click(object sender, EventArgs e)
        {
            openWhatsApp();
        }

        /// <summary>
        /// Swaps the send icon by the same rule that openWhatsApp enforces.
        /// </summary>
        void CheckValid()
        {
            if (txtISD.Text != "" && txtPhone.Text.Length >= maxlength)
                btnSend.SetImageResource(Resource.Drawable.iconsend2);
            else
                btnSend.SetImageResource(Resource.Drawable.iconsend);
        }

        void openWhatsApp()
        {
            try
            {
                // Check ISD for validity
                if (txtISD.Text == "")
                {  MyMessageBox.Show("Invalid ISD"); return; }   
                // The length counts spaces and dashes before cleaning, so "12 34-56" passes with 8
                // characters.
                if (txtPhone.Text.Length < maxlength )
                {  MyMessageBox.Show("Invalid Phone Number"); return;}

                // ISD and phone are joined and then cleaned, e.g. "+44" + "7911 123456" gives
                // "447911123456".
                string num = txtISD.Text + txtPhone.Text;
                Intent intent = new Intent(Intent.ActionView);
                intent.SetData(Android.Net.Uri.Parse("http://api.whatsapp.com/send?phone=" + num.CleanPhone()));
                this.StartActivity(intent);
                // The number is cleared, but the ISD is saved so OnCreate can restore it on the
                // next launch.
                txtPhone.Text = "";

                // Save last ISD
                System.IO.File.WriteAllText(this.FilesDir + "/isd", txtISD.Text);

                // The activity closes once the chat has been handed off.
                Finish(); //Exit Any Whatsapp after it is done

            }
            catch (Exception ex)
            {
                MyMessageBox.Show(ex.Message);
            }
        }
    }
}
