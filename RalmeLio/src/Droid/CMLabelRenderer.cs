/*
 * Registers a renderer for CMLabel that, once the native text view exists, draws it on a white
 * shape with 20-pixel rounded corners and black text.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using RalmeLio;
using RalmeLio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CMLabel), typeof(CMLabelRenderer))]

//CM-6209 
//Custome renderer to draw labels on a rounded white background.
namespace RalmeLio.Droid
{
	public class CMLabelRenderer : LabelRenderer
	{
		public CMLabelRenderer(Context context) : base(context)
		{

		}

		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged(e);
			if (Control != null)
			{
				GradientDrawable gd = new GradientDrawable();
				Android.Graphics.Color backColor = new Android.Graphics.Color(255, 255, 255);
				Android.Graphics.Color textColor = new Android.Graphics.Color(0, 0, 0);
				gd.SetColor(backColor.ToArgb());

				gd.SetCornerRadius(20);




				// Only the right side gets padding (10 pixels); the left, top and bottom become
				// zero, replacing whatever padding the native view had.
				Control.SetPadding(0, 0, 10, 0); //Add space to the right of text
				Control.SetTextColor(textColor);
				
				Control.SetBackground(gd);
			}
		}
	}
}
