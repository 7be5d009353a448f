/*
 * Registers a renderer for CMBlueButton that gives the native Android button a rounded dark grey
 * (85, 85, 85) fill, a 2-pixel near-transparent outline and white text once the control exists.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using RalmeLio;
using RalmeLio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CMBlueButton), typeof(CMBlueRenderer))]

//CM-6209 
//Custome renderer to draw the Blue buttons for login.
namespace RalmeLio.Droid
{
	public class CMBlueRenderer : ButtonRenderer
	{
		public CMBlueRenderer(Context context) : base(context)
		{

		}

		protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
		{
			base.OnElementChanged(e);
			if (Control != null)
			{
				GradientDrawable gd = new GradientDrawable();
				Android.Graphics.Color lStroke = new Android.Graphics.Color(0, 0, 0, 1);
				Android.Graphics.Color lBack = new Android.Graphics.Color(85, 85, 85);
				Android.Graphics.Color tcolor = new Android.Graphics.Color(255, 255, 255);
				gd.SetColor(lBack.ToArgb());
				// Radius and stroke width are in raw pixels, not density-independent units, so the
				// shape's proportions vary with screen density.
				gd.SetCornerRadius(70);
				gd.SetStroke(2, lStroke);

				Control.SetTextColor(tcolor);
				Control.SetBackground(gd);
			}
		}
	}
}
