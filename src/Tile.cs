using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace ValreDor
{
    // One call log entry on the history screen
    public class Tile : LinearLayout
    {
        string number;

        /// <summary>
        /// The number is kept so a tap can open a chat with it after construction.
        /// </summary>
        public Tile(Context context, string number, string name, string type, string date) : base(context)
        {
            this.number = number;

            View view = this.AddViewFromXML(Resource.Layout.tile);
            // A missing or empty cached name falls back to the number, so the label is never
            // blank.
            view.FindViewById<TextView>(Resource.Id.lblName).Text = string.IsNullOrEmpty(name) ? number : name;
            view.FindViewById<TextView>(Resource.Id.lblNumber).Text = number;
            view.FindViewById<TextView>(Resource.Id.lblDate).Text = date;
            // Only "1" and "2" are named; any other code, including null, is shown as Missed.
            view.FindViewById<TextView>(Resource.Id.lblType).Text = type == "1" ? "Incoming" : type == "2" ? "Outgoing" : "Missed";

            Click += Tile_Click;
        }

        void Tile_Click(object sender, EventArgs e)
        {
            try
            {
                Intent intent = new Intent(Intent.ActionView);
                // The number is cleaned first, so "+919876543210" opens phone=919876543210.
                intent.SetData(Android.Net.Uri.Parse("http://api.whatsapp.com/send?phone=" + number.CleanPhone()));
                Context.StartActivity(intent);
            }
            catch (Exception ex)
            {
                // A failure to start the activity is shown to the user rather than thrown out of
                // the click handler.
                MyMessageBox.Show(ex.Message);
            }
        }
    }
}
