// The launcher, standing in for Android's start of the app: the host does the phone's and the person's part.
// It creates MainActivity on the stand-in's main thread, calls OnCreate, grants the permission request as the
// phone's dialog would, then runs commands (tap, type, pick, back, alert, choose, geo, wait, screen) on the main
// thread, waits until the app goes idle, and prints the screen as text. Tests drive the same Host in-process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using CodeMonkey.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Map = Xamarin.Forms.Maps.Map;
using Switch = Xamarin.Forms.Switch;

namespace Launcher
{
	public class Host
	{
		static Host s_current;
		static int s_hooked;

		readonly Handler _main = new Handler(Looper.MainLooper);
		readonly List<string> _crashes = new List<string>();
		int _urisShown, _crashesShown;

		Host() { }

		public MainActivity Activity { get; private set; }

		/// <summary>How long the main thread and HTTP must stay quiet before the screen is read.</summary>
		public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(300);

		/// <summary>The longest a command waits for the app to go quiet.</summary>
		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);

		/// <summary>The URIs the app opened (Device.OpenUri), in order.</summary>
		public IReadOnlyList<Uri> OpenedUris => OnMain(() => Activity.OpenedUris.ToList());

		/// <summary>The exceptions that escaped a message of the main thread (a crash on a phone).</summary>
		public IReadOnlyList<string> Crashes { get { lock (_crashes) return _crashes.ToList(); } }

		/// <summary>Starts the app as Android does: MainActivity is made and its OnCreate runs on the main thread;
		/// then the permission request is answered as the phone's dialog would.</summary>
		public static Host Start(bool grantPermissions = true)
		{
			if (Interlocked.Exchange(ref s_hooked, 1) == 0)
			{
				HttpWatch.Install();
				AndroidEnvironment.UnhandledExceptionRaiser += (s, e) =>
				{
					var host = s_current;
					if (host == null)
						return;
					lock (host._crashes)
						host._crashes.Add(e.Exception.ToString());
					e.Handled = true;
				};
			}
			var started = new Host();
			s_current = started;
			started.OnMain(() =>
			{
				started.Activity = new MainActivity();
				started.Activity.PerformCreate(null);
			});
			started.WaitIdle();
			if (started.OnMain(() => started.Activity.PendingPermissions != null))
			{
				started.OnMain(() => started.Activity.AnswerPermissionRequest(grantPermissions));
				started.WaitIdle();
			}
			return started;
		}

		/// <summary>Runs the function on the app's main thread and returns its result.</summary>
		public T OnMain<T>(Func<T> function)
		{
			if (Looper.MainLooper.IsCurrentThread)
				return function();
			T result = default;
			ExceptionDispatchInfo error = null;
			using var done = new ManualResetEventSlim();
			_main.Post(() =>
			{
				try { result = function(); }
				catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
				finally { done.Set(); }
			});
			if (!done.Wait(TimeSpan.FromSeconds(60)))
				throw new TimeoutException("the app's main thread is busy");
			error?.Throw();
			return result;
		}

		public void OnMain(Action action) => OnMain<object>(() => { action(); return null; });

		/// <summary>Waits until the main thread has had nothing to do, and no HTTP request has been in flight, for Quiet (at most Timeout).</summary>
		public void WaitIdle()
		{
			var clock = Stopwatch.StartNew();
			var queue = Looper.MainLooper.Queue;
			while (clock.Elapsed < Timeout)
			{
				// An async handler still running keeps the app busy, unless it waits for the person's answer.
				if (queue.IsIdle && queue.IdleFor >= Quiet && HttpWatch.QuietFor(Quiet) && (queue.Operations <= 0 || Activity?.Alerts.Count > 0 || Activity?.Dialogs.Count > 0))
					return;
				Thread.Sleep(20);
			}
		}

		/// <summary>Runs one command line, waits for the app to go idle, and returns the command's answer, any new
		/// opened URIs and crashes, and the screen.</summary>
		public string Run(string command)
		{
			var text = new StringBuilder();
			text.AppendLine("> " + command.Trim());
			string answer;
			try
			{
				answer = FirstWord(command.Trim(), out var rest).ToLowerInvariant() == "wait"
					? Wait(rest)
					: OnMain(() => Execute(command.Trim()));
			}
			catch (Exception e)
			{
				answer = "error: " + e.Message;
			}
			if (!string.IsNullOrEmpty(answer))
				text.AppendLine(answer);
			WaitIdle();
			text.Append(Events());
			text.Append(Screen());
			return text.ToString();
		}

		string Wait(string seconds)
		{
			double s = seconds.Length == 0 ? 1 : double.Parse(seconds, CultureInfo.InvariantCulture);
			Thread.Sleep(TimeSpan.FromSeconds(s));
			return null;
		}

		string Events()
		{
			var text = new StringBuilder();
			var uris = OnMain(() => Activity.OpenedUris.ToList());
			for (; _urisShown < uris.Count; _urisShown++)
				text.AppendLine("Opened URI: " + uris[_urisShown]);
			var crashes = Crashes;
			for (; _crashesShown < crashes.Count; _crashesShown++)
				text.AppendLine("CRASH: " + crashes[_crashesShown]);
			return text.ToString();
		}

		// ---- commands ----

		string Execute(string command)
		{
			var verb = FirstWord(command, out var rest).ToLowerInvariant();
			switch (verb)
			{
				case "screen":
					return null;
				case "tap":
				{
					int times = 1;
					var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length > 1 && int.TryParse(parts[^1], out var n))
					{
						times = n;
						rest = rest.Substring(0, rest.LastIndexOf(' ')).Trim();
					}
					return Tap(Unquote(rest), times);
				}
				case "type":
				{
					var name = FirstWord(rest, out var value);
					return TypeText(name, Unquote(value));
				}
				case "pick":
				{
					var name = FirstWord(rest, out var item);
					return Pick(name, Unquote(item));
				}
				case "back":
					return Back();
				case "alert":
					return AnswerAlert(Unquote(rest));
				case "choose":
					return Choose(Unquote(rest));
				case "geo":
				{
					var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length != 2)
						return "usage: geo LAT LON";
					var location = new Location(LocationManager.GpsProvider)
					{
						Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
						Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture),
					};
					((LocationManager)Activity.GetSystemService(Context.LocationService)).SetTestProviderLocation(LocationManager.GpsProvider, location);
					return null;
				}
				default:
					return "commands: tap NAME [N], type NAME TEXT, pick NAME ITEM, back, alert N|TEXT, choose ITEM, geo LAT LON, wait [SECONDS], screen, quit";
			}
		}

		string Tap(string name, int times)
		{
			var target = Find(name, includeRows: true);
			if (target == null)
				return "nothing named " + Quote(name) + " on screen";
			for (int i = 0; i < times; i++)
			{
				var answer = TapOnce(target);
				if (answer != null)
					return answer;
			}
			return null;
		}

		string TapOnce(object target)
		{
			if (target is Row row)
			{
				if (row.Group >= 0)
					row.List.NotifyRowTapped(row.Group, row.Index, row.Cell);
				else
					row.List.NotifyRowTapped(row.Index, row.Cell);
				return null;
			}
			if (target is ToolbarItem toolbarItem)
			{
				((IMenuItemController)toolbarItem).Activate();
				return null;
			}
			var element = (VisualElement)target;
			if (!element.IsEnabled)
				return Describe(element, null) + " is disabled";
			switch (element)
			{
				case Button button:
					// Only Clicked and the button's command run; a tap on a phone also raises
					// Pressed and Released first.
					button.SendClicked();
					return null;
				case ImageButton imageButton:
					imageButton.SendClicked();
					return null;
				case Switch toggle:
					toggle.IsToggled = !toggle.IsToggled;
					return null;
				case CheckBox check:
					check.IsChecked = !check.IsChecked;
					return null;
			}
			if (Platform.GetRenderer(element)?.View is Android.Views.View native && native.PerformClick())
				return null;
			for (Element e = element; e != null && !(e is Page); e = e.Parent)
			{
				if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
				{
					foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
						tap.SendTapped(view);
					return null;
				}
			}
			// A switch with no name of its own is tapped through the label beside it.
			if (element is Label && element.Parent is Layout<View> beside && beside.Children.OfType<Switch>().Count() == 1)
				return TapOnce(beside.Children.OfType<Switch>().Single());
			if (element is Picker)
				return "use: pick NAME ITEM";
			if (element is InputView)
				return "use: type NAME TEXT";
			return "nothing happens on a tap of " + Describe(element, null);
		}

		/// <summary>
		/// The text is set in one step, so TextChanged fires once with the whole value; the
		/// Focused, Unfocused and Completed events that a phone user's tap, typing and Done key
		/// raise do not occur.
		/// </summary>
		string TypeText(string name, string value)
		{
			switch (Find(name, includeRows: false))
			{
				case Entry entry: entry.Text = value; return null;
				case Editor editor: editor.Text = value; return null;
				case SearchBar search: search.Text = value; return null;
				case null: return "nothing named " + Quote(name) + " on screen";
				default: return Quote(name) + " takes no text";
			}
		}

		string Pick(string name, string item)
		{
			var target = Find(name, includeRows: false);
			switch (target)
			{
				case Picker picker:
				{
					var index = IndexOf(picker.Items.ToList(), item);
					if (index < 0)
						return "no item " + Quote(item) + " in " + Quote(name);
					picker.SelectedIndex = index;
					return null;
				}
				case DatePicker date:
					date.Date = DateTime.Parse(item, CultureInfo.InvariantCulture);
					return null;
				case TimePicker time:
					time.Time = TimeSpan.Parse(item, CultureInfo.InvariantCulture);
					return null;
				case ListView list:
				{
					var rows = Rows(list);
					var index = IndexOf(rows.Select(r => r.Text).ToList(), item);
					if (index < 0)
						return "no item " + Quote(item) + " in " + Quote(name);
					return TapOnce(rows[index]);
				}
				case CollectionView collection:
				{
					var items = (collection.ItemsSource ?? new object[0]).Cast<object>().ToList();
					var index = IndexOf(items.Select(i => i?.ToString()).ToList(), item);
					if (index < 0)
						return "no item " + Quote(item) + " in " + Quote(name);
					collection.SelectedItem = items[index];
					return null;
				}
				case null:
					return "nothing named " + Quote(name) + " on screen";
				default:
					return Quote(name) + " has no items to pick";
			}
		}

		string Back()
		{
			if (Activity.Alerts.Count > 0)
				return Answer(Activity.Alerts[^1], cancel: true, choice: null);
			if (Activity.Dialogs.Count > 0)
			{
				Activity.Dialogs[^1].Dismiss();
				return null;
			}
			var app = Application.Current;
			var modals = app.NavigationProxy.ModalStack;
			var root = modals.Count > 0 ? modals[^1] : app.MainPage;
			if (root.SendBackButtonPressed())
				return null;
			if (modals.Count > 0)
			{
				app.MainPage.Navigation.PopModalAsync();
				return null;
			}
			Activity.Finish();
			return "back was not handled: the activity finishes (the app goes to the background)";
		}

		string AnswerAlert(string choice)
		{
			if (Activity.Alerts.Count == 0)
				return "no alert on screen";
			return Answer(Activity.Alerts[^1], cancel: false, choice: choice);
		}

		string Answer(object alert, bool cancel, string choice)
		{
			var buttons = Buttons(alert);
			int index = cancel ? -1 : IndexOf(buttons, choice);
			if (alert is AlertArguments a)
			{
				if (cancel)
					index = 0;
				if (index < 0)
					return "the alert has no button " + Quote(choice);
				a.SetResult(index == 1);
			}
			else if (alert is ActionSheetArguments s)
			{
				if (cancel)
				{
					s.SetResult(s.Cancel);
					return null;
				}
				if (index < 0)
					return "the action sheet has no button " + Quote(choice);
				s.SetResult(buttons[index]);
			}
			return null;
		}

		/// <summary>An alert's buttons as Android lays them out: the cancel (negative) button, then accept (positive);
		/// an action sheet's: destruction, the buttons, then cancel.</summary>
		static List<string> Buttons(object alert)
		{
			var buttons = new List<string>();
			if (alert is AlertArguments a)
			{
				buttons.Add(a.Cancel);
				if (a.Accept != null)
					buttons.Add(a.Accept);
			}
			else if (alert is ActionSheetArguments s)
			{
				if (s.Destruction != null)
					buttons.Add(s.Destruction);
				buttons.AddRange(s.Buttons ?? new string[0]);
				if (s.Cancel != null)
					buttons.Add(s.Cancel);
			}
			return buttons;
		}

		string Choose(string item)
		{
			var dialog = Activity.Dialogs.OfType<AlertDialog>().LastOrDefault();
			if (dialog == null)
				return "no dialog on screen";
			var index = IndexOf(dialog.Items.ToList(), item);
			if (index < 0)
				return "the dialog has no item " + Quote(item);
			dialog.Choose(index);
			return null;
		}

		// ---- what is on screen ----

		/// <summary>The current page (call on the main thread): the top modal page, else MainPage, and what it shows:
		/// a NavigationPage's or TabbedPage's current page, a FlyoutPage's detail (and flyout while presented).</summary>
		public Page CurrentPage => OnMain(() => Pages().Last());

		List<Page> Pages()
		{
			var pages = new List<Page>();
			var app = Application.Current;
			if (app == null)
				return pages;
			var modals = app.NavigationProxy.ModalStack;
			for (var page = modals.Count > 0 ? modals[^1] : app.MainPage; page != null;)
			{
				pages.Add(page);
				if (page is FlyoutPage flyout)
				{
					if (flyout.IsPresented && flyout.Flyout != null)
						pages.Add(flyout.Flyout);
					page = flyout.Detail;
				}
				else
					page = (page as IPageContainer<Page>)?.CurrentPage;
			}
			return pages;
		}

		static bool IsContainer(Page page) => page is FlyoutPage || page is IPageContainer<Page>;

		/// <summary>The visible views of the shown pages in tree order (a list's rows are not views here).</summary>
		List<Element> Visible(IEnumerable<Page> pages)
		{
			var visible = new List<Element>();
			void Walk(Element parent)
			{
				foreach (var child in ((IElementController)parent).LogicalChildren)
				{
					if (child is Page || (child is VisualElement v && !v.IsVisible) || child is Cell)
						continue;
					visible.Add(child);
					if (!(child is ListView || child is CollectionView))
						Walk(child);
				}
			}
			foreach (var page in pages.Where(p => !IsContainer(p)))
			{
				Walk(page);
				visible.AddRange(page.ToolbarItems);
			}
			return visible;
		}

		/// <summary>x:Names of the shown pages' elements, from the pages' fields and name scopes.</summary>
		static Dictionary<object, string> Names(IEnumerable<Page> pages)
		{
			var names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
			foreach (var page in pages)
			{
				for (var type = page.GetType(); type != null && type.Assembly != typeof(Page).Assembly; type = type.BaseType)
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (field.GetValue(page) is Element e && !(e is Page) && !names.ContainsKey(e))
							names[e] = field.Name;
				if (NameScope.GetNameScope(page) is NameScope scope &&
					typeof(NameScope).GetField("_names", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(scope) is IDictionary dictionary)
					foreach (DictionaryEntry entry in dictionary)
						if (entry.Value != null && !names.ContainsKey(entry.Value))
							names[entry.Value] = (string)entry.Key;
			}
			return names;
		}

		/// <summary>The shown view (or toolbar item, or list row) named so, else whose text is so, else whose text holds it.</summary>
		object Find(string name, bool includeRows)
		{
			var pages = Pages();
			var names = Names(pages);
			var visible = Visible(pages);
			var match = visible.FirstOrDefault(e => names.TryGetValue(e, out var n) && n == name)
				?? visible.FirstOrDefault(e => names.TryGetValue(e, out var n) && string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
			if (match != null)
				return match;
			var rows = includeRows ? visible.OfType<ListView>().SelectMany(Rows).ToList() : new List<Row>();
			foreach (var exact in new[] { true, false })
			{
				bool Fits(string text) => text != null && (exact
					? string.Equals(text.Trim(), name, StringComparison.OrdinalIgnoreCase)
					: text.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
				var byText = visible.FirstOrDefault(e => Fits(TextOf(e)));
				if (byText != null)
					return byText;
				var row = rows.FirstOrDefault(r => Fits(r.Text));
				if (row != null)
					return row;
			}
			return null;
		}

		static string TextOf(Element e)
		{
			switch (e)
			{
				case Label label: return label.FormattedText?.ToString() ?? label.Text;
				case Button button: return button.Text;
				case Entry entry: return string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text;
				case Picker picker: return picker.Title;
				case ToolbarItem item: return item.Text;
				default: return null;
			}
		}

		sealed class Row
		{
			public ListView List;
			public int Group, Index;
			public Cell Cell;
			public string Text;
		}

		static List<Row> Rows(ListView list)
		{
			var rows = new List<Row>();
			var items = list.TemplatedItems;
			if (!list.IsGroupingEnabled)
			{
				for (int i = 0; i < items.Count; i++)
					rows.Add(new Row { List = list, Group = -1, Index = i, Cell = items[i], Text = CellText(items[i]) });
				return rows;
			}
			for (int g = 0; g < items.Count; g++)
			{
				var group = ((ITemplatedItemsList<Cell>)items).GetGroup(g);
				for (int i = 0; i < group.Count; i++)
					rows.Add(new Row { List = list, Group = g, Index = i, Cell = group[i], Text = CellText(group[i]) });
			}
			return rows;
		}

		static string CellText(Cell cell)
		{
			switch (cell)
			{
				case TextCell text:
					return string.IsNullOrEmpty(text.Detail) ? text.Text : text.Text + " / " + text.Detail;
				case SwitchCell toggle:
					return toggle.Text + " = " + (toggle.On ? "on" : "off");
				case EntryCell entry:
					return entry.Label + ": " + entry.Text;
				case ViewCell view when view.View != null:
				{
					var parts = new List<string>();
					void Walk(Element e)
					{
						if (e is VisualElement v && !v.IsVisible)
							return;
						var value = e switch
						{
							Label l => l.FormattedText?.ToString() ?? l.Text,
							Button b => b.Text,
							Entry en => en.Text,
							Switch s => s.IsToggled ? "on" : "off",
							CheckBox c => c.IsChecked ? "checked" : "unchecked",
							_ => null,
						};
						if (!string.IsNullOrEmpty(value))
							parts.Add(value);
						foreach (var child in ((IElementController)e).LogicalChildren)
							Walk(child);
					}
					Walk(view.View);
					if (parts.Count > 0)
						return string.Join(" | ", parts);
					break;
				}
			}
			return cell.BindingContext?.ToString() ?? "";
		}

		/// <summary>The screen as text: the shown pages, each visible view (kind, x:Name or text, value), the pending
		/// alerts, the open dialogs and an unanswered permission request.</summary>
		public string Screen() => OnMain(() =>
		{
			var text = new StringBuilder();
			var pages = Pages();
			var names = Names(pages);
			foreach (var page in pages)
			{
				var role = page.Parent is FlyoutPage parent && parent.Flyout == page ? "flyout: " : "";
				var title = string.IsNullOrEmpty(page.Title) ? "" : " " + Quote(page.Title);
				text.AppendLine("== " + role + page.GetType().Name + title + " ==");
				if (IsContainer(page))
					continue;
				foreach (var element in Visible(new[] { page }))
				{
					if (element is Layout && !names.ContainsKey(element) && !HasTap(element))
						continue;
					names.TryGetValue(element, out var name);
					text.AppendLine(Describe(element, name));
					if (element is ListView list)
						foreach (var row in Rows(list))
							text.AppendLine("    [" + (row.Group >= 0 ? row.Group + "." : "") + row.Index + "] " + row.Text);
					if (element is CollectionView collection && collection.ItemsSource != null)
					{
						int i = 0;
						foreach (var item in collection.ItemsSource)
							text.AppendLine("    [" + i++ + "] " + item);
					}
				}
			}
			foreach (var alert in Activity.Alerts)
			{
				var buttons = Buttons(alert);
				var head = alert is AlertArguments a
					? "ALERT " + Quote(a.Title) + " " + Quote(a.Message)
					: "ACTION SHEET " + Quote(((ActionSheetArguments)alert).Title);
				text.AppendLine(head + " buttons: " + string.Join(" ", buttons.Select((b, i) => "[" + i + "] " + b)));
			}
			foreach (var dialog in Activity.Dialogs.OfType<AlertDialog>())
				text.AppendLine("DIALOG items: " + string.Join(" ", dialog.Items.Select((item, i) => "[" + i + "] " + item)));
			if (Activity.PendingPermissions != null)
				text.AppendLine("PERMISSION REQUEST: " + string.Join(", ", Activity.PendingPermissions));
			return text.ToString();
		});

		static bool HasTap(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

		static string Describe(Element e, string name)
		{
			var line = new StringBuilder("  " + e.GetType().Name);
			if (name != null)
				line.Append(" " + name);
			switch (e)
			{
				case Entry entry:
					line.Append(" = " + (entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "***" : Quote(entry.Text ?? "")));
					if (string.IsNullOrEmpty(entry.Text) && !string.IsNullOrEmpty(entry.Placeholder))
						line.Append(" (placeholder " + Quote(entry.Placeholder) + ")");
					break;
				case Editor editor: line.Append(" = " + Quote(editor.Text ?? "")); break;
				case SearchBar search: line.Append(" = " + Quote(search.Text ?? "")); break;
				case Label label: line.Append(" " + Quote(label.FormattedText?.ToString() ?? label.Text ?? "")); break;
				case Button button: line.Append(" " + Quote(button.Text ?? "")); break;
				case ToolbarItem item: line.Append(" " + Quote(item.Text ?? "")); break;
				case Picker picker:
					line.Append(" = " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? Quote(picker.Items[picker.SelectedIndex]) : "(none)"));
					line.Append(" items: " + string.Join(" ", picker.Items.Select((item, i) => "[" + i + "] " + item)));
					break;
				case DatePicker date: line.Append(" = " + date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)); break;
				case TimePicker time: line.Append(" = " + time.Time); break;
				case Switch toggle: line.Append(" = " + (toggle.IsToggled ? "on" : "off")); break;
				case CheckBox check: line.Append(" = " + (check.IsChecked ? "checked" : "unchecked")); break;
				case Slider slider: line.Append(" = " + slider.Value.ToString(CultureInfo.InvariantCulture)); break;
				case Stepper stepper: line.Append(" = " + stepper.Value.ToString(CultureInfo.InvariantCulture)); break;
				case ImageButton imageButton: line.Append(" = " + SourceText(imageButton.Source)); break;
				case Image image: line.Append(" = " + SourceText(image.Source)); break;
				case ActivityIndicator busy: line.Append(busy.IsRunning ? " = running" : " = stopped"); break;
				case WebView web:
					line.Append(" = " + (web.Source is UrlWebViewSource url ? url.Url : web.Source is HtmlWebViewSource ? "(html)" : "(none)"));
					break;
				case ListView list: line.Append(": " + Rows(list).Count + " items"); break;
				case Map map:
					line.Append(": " + map.Pins.Count + " pins");
					if (map.Pins.Count > 0)
						line.Append(" (" + string.Join("; ", map.Pins.Select(p => p.Label + " " + p.Position)) + ")");
					if (map.VisibleRegion != null)
						line.Append(", region " + map.VisibleRegion.Center + " radius " + map.VisibleRegion.Radius.Kilometers.ToString("0.###", CultureInfo.InvariantCulture) + " km");
					line.Append(", " + map.MapType);
					break;
				case Syncfusion.SfPdfViewer.XForms.SfPdfViewer pdf:
					line.Append(": " + pdf.PageCount + " pages" + (pdf.Notice != null ? ", " + Quote(pdf.Notice) : ""));
					break;
			}
			if (HasTap(e))
				line.Append(" [tappable]");
			if (e is VisualElement v && !v.IsEnabled)
				line.Append(" (disabled)");
			return line.ToString();
		}

		static string SourceText(ImageSource source)
		{
			switch (source)
			{
				case null: return "(none)";
				case FileImageSource file: return file.File;
				case UriImageSource uri: return uri.Uri?.ToString();
				case StreamImageSource _: return "(image data)";
				default: return source.GetType().Name;
			}
		}

		// ---- small helpers ----

		static string Quote(string s) => s == null ? "(null)" : "\"" + s + "\"";

		static string Unquote(string s)
		{
			s = s.Trim();
			return s.Length >= 2 && s[0] == '"' && s[^1] == '"' ? s.Substring(1, s.Length - 2) : s;
		}

		/// <summary>The first word (or "quoted words") of the line; the rest goes to <paramref name="rest"/>.</summary>
		static string FirstWord(string line, out string rest)
		{
			line = line.Trim();
			int end;
			string first;
			if (line.StartsWith("\""))
			{
				end = line.IndexOf('"', 1);
				if (end < 0)
					end = line.Length - 1;
				first = line.Substring(1, Math.Max(0, end - 1));
				end++;
			}
			else
			{
				end = line.IndexOf(' ');
				if (end < 0)
					end = line.Length;
				first = line.Substring(0, end);
			}
			rest = end < line.Length ? line.Substring(end).Trim() : "";
			return first;
		}

		/// <summary>The index of the item whose text is the choice (ignoring case), else the choice read as an index.</summary>
		static int IndexOf(IList<string> items, string choice)
		{
			for (int i = 0; i < items.Count; i++)
				if (string.Equals(items[i]?.Trim(), choice, StringComparison.OrdinalIgnoreCase))
					return i;
			return int.TryParse(choice, out var index) && index >= 0 && index < items.Count ? index : -1;
		}
	}

	/// <summary>Counts the app's HTTP requests in flight (through the runtime's HTTP diagnostics), so a command
	/// waits for the answers of the calls it started.</summary>
	sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
	{
		static int s_inFlight;
		static long s_lastChange = Stopwatch.GetTimestamp();

		public static void Install() => DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

		public static bool QuietFor(TimeSpan quiet) =>
			Volatile.Read(ref s_inFlight) <= 0 && Stopwatch.GetElapsedTime(Interlocked.Read(ref s_lastChange)) >= quiet;

		void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
		{
			if (listener.Name == "HttpHandlerDiagnosticListener")
				listener.Subscribe(this);
		}

		void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> e)
		{
			if (e.Key == "System.Net.Http.HttpRequestOut.Start")
				Interlocked.Increment(ref s_inFlight);
			else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
				Interlocked.Decrement(ref s_inFlight);
			else
				return;
			Interlocked.Exchange(ref s_lastChange, Stopwatch.GetTimestamp());
		}

		void IObserver<DiagnosticListener>.OnCompleted() { }
		void IObserver<DiagnosticListener>.OnError(Exception error) { }
		void IObserver<KeyValuePair<string, object>>.OnCompleted() { }
		void IObserver<KeyValuePair<string, object>>.OnError(Exception error) { }
	}
}
