using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Util;
using Common.Droid;
using RalmeLio;
using RalmeLio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;



[assembly: ExportRenderer(typeof(CMPicker), typeof(CMDropdownRenderer))]

//custome renderer for CMPicker
namespace RalmeLio.Droid
{
	public class CMDropdownRenderer : PickerRenderer
	{
		CMPicker picker = null;
		Spinner spinner = null;
		bool firstTime;

		public CMDropdownRenderer(Context context) :
			base(context)
		{
			
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
		{
			base.OnElementChanged(e);

			if (Control != null)
			{
				
				GradientDrawable lEditTextBorder = new GradientDrawable();
				Android.Graphics.Color strokeColor = new Android.Graphics.Color(135, 135, 135);
				Android.Graphics.Color backColor = new Android.Graphics.Color(43, 62, 79);
				Android.Graphics.Color textColor = new Android.Graphics.Color(255, 255, 255);

				
				lEditTextBorder.SetCornerRadius(10);
				lEditTextBorder.SetStroke(1, strokeColor);
				
				
				lEditTextBorder.SetColor(Element.BackgroundColor.ToAndroid());
				Control.SetBackground(lEditTextBorder);
				Control.SetTextSize(ComplexUnitType.Sp, 14);
				Control.Gravity = GravityFlags.Center;
				Control.SetPadding(5, 0, 5, 0);
				// A recycled control keeps the handler from its earlier element.
				Control.Click -= Control_Click;
				Control.Click += Control_Click;
				
				

				
			}
		}

		void Control_FocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
		{
			if (e.HasFocus)
				ShowDialog();
		}

		Android.Views.View GetTitleView(string title, Android.Graphics.Color color)
        {
			//CM-8191 Adding support for themed dialog box Awesome-4
			//In order to set the color of the divider and override the default dialog title, need to inflate a title view where 
			//I have access to the View/TextView/divider
			LayoutInflater layoutInflater = (LayoutInflater)Control.Context.GetSystemService(Context.LayoutInflaterService);
			var titleView = layoutInflater.Inflate(Common.Droid.Resource.Layout.PickerLayout, null);
			var titleTextView = titleView.FindViewById<TextView>(Resource.Id.titleTextView);
			titleTextView.Text = title;
			titleTextView.TextSize = 40;
			var titleDivider = titleView.FindViewById<Android.Views.View>(Common.Droid.Resource.Id.titleDivider);
			titleDivider.SetBackgroundColor(color);

			return titleView;
        }

		void Control_Click(object sender, EventArgs e)
		{


			ShowDialog();
		}

		void ShowDialog()
		{
			//CM-8191 Rewritting to batter accomidate theming. This is no longer a cutom alert, but uses Theme defined elsewhere
			if(Control==null)
            {
				return;
            }

			var lOptions = Element.Items;
			AlertDialog.Builder builder = new AlertDialog.Builder(Control.Context);
			builder.SetItems(lOptions.ToArray(), (obj, args) =>
			{
				Element.SelectedIndex = args.Which;


			});

			var dialog = builder.Create();
			dialog.Show();
        }

	}
}
