// Stand-in for Android (Android.Views, Android.Widget): plain views that store what is set on them; nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Views
{
	[Flags]
	public enum WindowManagerFlags
	{
		KeepScreenOn = 128,
	}

	[Flags]
	public enum GravityFlags
	{
		Center = 17,
	}

	public class Window
	{
		public WindowManagerFlags Flags { get; private set; }

		public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
	}

	public interface IWindowManager
	{
		Display DefaultDisplay { get; }
	}

	public class Display
	{
		readonly Context _context;

		internal Display(Context context) { _context = context; }

		public void GetMetrics(DisplayMetrics outMetrics)
		{
			var m = _context.Resources.DisplayMetrics;
			outMetrics.Density = m.Density;
			outMetrics.ScaledDensity = m.ScaledDensity;
			outMetrics.WidthPixels = m.WidthPixels;
			outMetrics.HeightPixels = m.HeightPixels;
		}
	}

	public class View
	{
		readonly Dictionary<int, View> _views = new Dictionary<int, View>();

		public View(Context context) { Context = context; }

		public Context Context { get; }
		public Drawable Background { get; private set; }
		public Android.Graphics.Color BackgroundColor { get; private set; }
		public int[] Padding { get; private set; } = new int[4];

		public event EventHandler Click;

		public void SetBackground(Drawable background) => Background = background;
		public void SetBackgroundDrawable(Drawable background) => Background = background;
		public void SetBackgroundColor(Android.Graphics.Color color) => BackgroundColor = color;
		public void SetPadding(int left, int top, int right, int bottom) => Padding = new[] { left, top, right, bottom };

		/// <summary>Raises Click, as a tap does; true when a handler ran.</summary>
		public bool PerformClick()
		{
			var click = Click;
			click?.Invoke(this, EventArgs.Empty);
			return click != null;
		}

		/// <summary>The view of this layout with the id: no layout XML is read, so it is made on first look-up and kept.</summary>
		public T FindViewById<T>(int id) where T : View
		{
			if (!_views.TryGetValue(id, out var view))
				_views[id] = view = (View)Activator.CreateInstance(typeof(T), Context);
			return (T)view;
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool handled, bool hasFocus) { Handled = handled; HasFocus = hasFocus; }
			public bool Handled { get; set; }
			public bool HasFocus { get; }
		}
	}

	public class LayoutInflater
	{
		readonly Context _context;

		internal LayoutInflater(Context context) { _context = context; }

		/// <summary>
		/// Ignores the resource and root and returns a new empty View, whereas Android builds the
		/// layout's views from the resource and, when a root is given, attaches them to it and
		/// returns the root.
		/// </summary>
		public View Inflate(int resource, View root) => new View(_context);
	}
}

namespace Android.Widget
{
	using Android.Views;

	public class TextView : View
	{
		public TextView(Context context) : base(context) { }

		public string Text { get; set; } = "";
		public float TextSize { get; set; } = 14;
		public ComplexUnitType TextSizeUnit { get; private set; } = ComplexUnitType.Sp;
		public GravityFlags Gravity { get; set; }
		public Android.Graphics.Color TextColor { get; private set; }

		public void SetTextColor(Android.Graphics.Color color) => TextColor = color;

		public void SetTextSize(ComplexUnitType unit, float size)
		{
			TextSizeUnit = unit;
			TextSize = size;
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
	}

	public class Spinner : View
	{
		public Spinner(Context context) : base(context) { }
	}
}
