// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): the activity that shows the
// application headless (pages, modal navigation, Appearing/Disappearing, alerts) and the renderers the app derives from.
// Plain: renderers get a Control that stores what is set on it; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.OS;
using global::Android.Widget;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : Activity
	{
		static readonly string[] s_pageProperties = { "CurrentPage", "Detail", "Flyout", "Master", "IsPresented" };

		Application _application;
		readonly List<Page> _modals = new List<Page>();
		List<Page> _shown = new List<Page>();
		readonly HashSet<Page> _hooked = new HashSet<Page>();
		bool _refreshing, _again;

		public static int TabLayoutResource { get; set; }
		public static int ToolbarResource { get; set; }

		/// <summary>DisplayAlert (AlertArguments) and DisplayActionSheet (ActionSheetArguments) requests on screen,
		/// oldest first; the user answers one with its SetResult and it leaves the list.</summary>
		public IList<object> Alerts { get; } = new List<object>();

		/// <summary>The URIs Device.OpenUri handed to the system, in order.</summary>
		public IList<Uri> OpenedUris { get; } = new List<Uri>();

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [global::Android.Runtime.GeneratedEnum] Permission[] grantResults)
		{
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		protected void LoadApplication(Application application)
		{
			_application = application ?? throw new ArgumentNullException(nameof(application));
			Application.SetCurrentApplication(application);
			MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => ShowAlert(args, args.Result.Task));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => ShowAlert(args, args.Result.Task));
			// A new MainPage starts a new screen: the modal pages go, as on Android.
			application.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName != nameof(Application.MainPage))
					return;
				_modals.Clear();
				Refresh();
			};
			application.NavigationProxy.Inner = new ModalNavigation(this);
			Refresh();
			// OnStart follows OnCreate.
			new Handler(Looper.MainLooper).Post(application.SendStart);
		}

		void ShowAlert(object args, Task answered)
		{
			Alerts.Add(args);
			// Answered on the main thread, the alert leaves the screen at once, before the app's own continuation runs.
			answered.ContinueWith(_ => Alerts.Remove(args), TaskContinuationOptions.ExecuteSynchronously);
		}

		/// <summary>Brings the screen in line with the application: the top modal page, else MainPage, and the pages
		/// it holds are shown; pages that left get Disappearing, new ones Appearing, and shown elements their renderers.</summary>
		void Refresh()
		{
			if (_application == null)
				return;
			if (_refreshing)
			{
				_again = true;
				return;
			}
			_refreshing = true;
			try
			{
				do
				{
					_again = false;
					var now = new List<Page>();
					Collect(_modals.Count > 0 ? _modals[_modals.Count - 1] : _application.MainPage, now);
					var gone = _shown.Where(p => !now.Contains(p)).ToList();
					var added = now.Where(p => !_shown.Contains(p)).ToList();
					_shown = now;
					foreach (var page in now)
					{
						Hook(page);
						Render(page);
					}
					for (int i = gone.Count - 1; i >= 0; i--)
						gone[i].SendDisappearing();
					foreach (var page in gone.Where(p => !InApp(p)))
						Unrender(page);
					foreach (var page in added)
						page.SendAppearing();
				} while (_again);
			}
			finally
			{
				_refreshing = false;
			}
		}

		static void Collect(Page page, List<Page> pages)
		{
			if (page == null)
				return;
			pages.Add(page);
			if (page is FlyoutPage flyout)
			{
				Collect(flyout.Flyout, pages);
				Collect(flyout.Detail, pages);
			}
			else if (page is IPageContainer<Page> container)
				Collect(container.CurrentPage, pages);
		}

		void Hook(Page page)
		{
			if (!_hooked.Add(page))
				return;
			page.PropertyChanged += (s, e) => { if (s_pageProperties.Contains(e.PropertyName)) Refresh(); };
			page.DescendantAdded += (s, e) => { if (_shown.Contains(page) && !(e.Element is Page)) Render(e.Element); };
		}

		/// <summary>True while the page belongs to MainPage or a modal page (it may be covered).</summary>
		bool InApp(Page page)
		{
			Element top = page;
			while (top.Parent is Page parent)
				top = parent;
			return top == _application.MainPage || _modals.Contains(top);
		}

		/// <summary>The application's modal navigation, as the Android platform does it: a pushed page is shown at once,
		/// a popped one gets Disappearing while it still belongs to the application.</summary>
		sealed class ModalNavigation : INavigation
		{
			readonly FormsAppCompatActivity _activity;

			public ModalNavigation(FormsAppCompatActivity activity) { _activity = activity; }

			public IReadOnlyList<Page> ModalStack => _activity._modals.ToList();
			public IReadOnlyList<Page> NavigationStack => new List<Page>();

			public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);
			public Task<Page> PopModalAsync() => PopModalAsync(true);

			public Task PushModalAsync(Page modal, bool animated)
			{
				_activity._modals.Add(modal);
				_activity.Refresh();
				return Task.CompletedTask;
			}

			public Task<Page> PopModalAsync(bool animated)
			{
				var modals = _activity._modals;
				if (modals.Count == 0)
					throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
				var modal = modals[modals.Count - 1];
				modals.RemoveAt(modals.Count - 1);
				_activity.Refresh();
				return Task.FromResult(modal);
			}

			static Exception Global(string name) => new InvalidOperationException(name + " is not supported globally on Android, please use a NavigationPage.");

			public void InsertPageBefore(Page page, Page before) => throw Global("InsertPageBefore");
			public Task<Page> PopAsync() => throw Global("PopAsync");
			public Task<Page> PopAsync(bool animated) => throw Global("PopAsync");
			public Task PopToRootAsync() => throw Global("PopToRootAsync");
			public Task PopToRootAsync(bool animated) => throw Global("PopToRootAsync");
			public Task PushAsync(Page page) => throw Global("PushAsync");
			public Task PushAsync(Page page, bool animated) => throw Global("PushAsync");
			public void RemovePage(Page page) => throw Global("RemovePage");
		}

		void Render(Element element)
		{
			if (element is VisualElement visual)
			{
				visual.IsPlatformEnabled = true;
				if (Platform.GetRenderer(visual) == null)
					Platform.SetRenderer(visual, Platform.CreateRendererWithContext(visual, this));
			}
			foreach (var child in ((IElementController)element).LogicalChildren.ToList())
				if (!(child is Page))
					Render(child);
		}

		static void Unrender(Element element)
		{
			if (element is VisualElement visual)
				Platform.SetRenderer(visual, null);
			foreach (var child in ((IElementController)element).LogicalChildren.ToList())
				if (!(child is Page))
					Unrender(child);
		}
	}

	public interface IVisualElementRenderer
	{
		VisualElement Element { get; }
		/// <summary>The native view (here the renderer's Control).</summary>
		global::Android.Views.View View { get; }
		void SetElement(VisualElement element);
	}

	public static class Platform
	{
		static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> s_renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

		public static IVisualElementRenderer GetRenderer(VisualElement element) =>
			s_renderers.TryGetValue(element, out var renderer) ? renderer : null;

		public static void SetRenderer(VisualElement element, IVisualElementRenderer renderer)
		{
			s_renderers.Remove(element);
			if (renderer != null)
				s_renderers.Add(element, renderer);
		}

		/// <summary>The registered renderer of the element's type, made with the context and given the element; null when none is registered.</summary>
		public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
		{
			var type = Registrar.Registered.GetHandlerTypeForObject(element);
			if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type))
				return null;
			var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, context);
			renderer.SetElement(element);
			return renderer;
		}
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	public abstract class ViewRenderer<TView, TNativeView> : IVisualElementRenderer
		where TView : View where TNativeView : global::Android.Views.View
	{
		protected ViewRenderer(Context context) { Context = context; }

		public Context Context { get; }
		public TView Element { get; private set; }
		public TNativeView Control { get; private set; }

		VisualElement IVisualElementRenderer.Element => Element;
		global::Android.Views.View IVisualElementRenderer.View => Control;

		public void SetElement(VisualElement element)
		{
			var old = Element;
			Element = (TView)element;
			OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
		{
			if (e.NewElement != null && Control == null)
				Control = (TNativeView)Activator.CreateInstance(typeof(TNativeView), Context);
		}
	}

	public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
	{
		public ButtonRenderer(Context context) : base(context) { }
	}

	public class EntryRenderer : ViewRenderer<Entry, EditText>
	{
		public EntryRenderer(Context context) : base(context) { }
	}

	public class LabelRenderer : ViewRenderer<Label, TextView>
	{
		public LabelRenderer(Context context) : base(context) { }
	}

	public class PickerRenderer : ViewRenderer<Picker, EditText>
	{
		public PickerRenderer(Context context) : base(context) { }
	}

	public static class ColorExtensions
	{
		public static global::Android.Graphics.Color ToAndroid(this Color self)
		{
			int Channel(double v) => (int)Math.Round(255 * Math.Max(0, Math.Min(1, v)));
			return new global::Android.Graphics.Color(Channel(self.R), Channel(self.G), Channel(self.B), Channel(self.A));
		}
	}
}

namespace Xamarin.Forms.Platform.Android.FastRenderers
{
	// The namespace is named by MainActivity's usings; nothing in it is called.
	sealed class NamespaceMarker { }
}
