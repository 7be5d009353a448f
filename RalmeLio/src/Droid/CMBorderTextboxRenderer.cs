/*
 * Registers a renderer for CMBorderTextbox that outlines the native Android entry with a 2-pixel
 * black rounded border and makes its text black.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using RalmeLio;
using RalmeLio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CMBorderTextbox), typeof(CMBorderTextboxRenderer))]

//CM-6209 
//Custome renderer to draw entry text boxes for login.
namespace RalmeLio.Droid
{
	public class CMBorderTextboxRenderer : EntryRenderer
	{
		public CMBorderTextboxRenderer(Context context) : base(context)
		{

		}

		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);
			if (Control != null)
			{
				GradientDrawable lGd = new GradientDrawable();
				// No fill colour is ever set on the drawable, so only the outline is drawn, and
				// the same black serves for both border and text.
				Android.Graphics.Color lStroke = new Android.Graphics.Color(0, 0, 0);
				lGd.SetCornerRadius(30);
				lGd.SetStroke(2, lStroke);
				Control.SetTextColor(lStroke);
				Control.SetBackgroundDrawable(lGd);
				//CM-6209 customización color de borde de entry.
			}
		}
	}
}
