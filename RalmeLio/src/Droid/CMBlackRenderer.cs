/*
 * Registers a renderer for CMBlackButton that, once the native Android button exists, replaces its
 * background with a rounded black shape with a thin outline and sets the text to white.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using RalmeLio;
using RalmeLio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CMBlackButton), typeof(CMBlackRenderer))]

//CM-6209 
//Custome renderer to draw the Black buttons for login.
namespace RalmeLio.Droid
{
	public class CMBlackRenderer : ButtonRenderer
	{
		public CMBlackRenderer(Context context) : base(context)
		{

		}

		protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
		{
			base.OnElementChanged(e);
			if (Control != null)
			{
				

				GradientDrawable gd = new GradientDrawable();
				// The fourth argument is alpha, so the outline is black at alpha 1 out of 255 and
				// barely shows against the fill.
				Android.Graphics.Color lStroke = new Android.Graphics.Color(0, 0, 0, 1);
				Android.Graphics.Color lBack = new Android.Graphics.Color(0, 0, 0);
				Android.Graphics.Color tcolor = new Android.Graphics.Color(255, 255, 255);
				gd.SetColor(lBack.ToArgb());
				gd.SetCornerRadius(70);
				gd.SetStroke(2, lStroke);

				Control.SetTextColor(tcolor);
				Control.SetBackgroundDrawable(gd);
			}
		}
	}
}
