// Stand-in for Android (Android.App): the activity and its dialogs. PerformCreate, the permission answer and
// the dialog's Choose are the system's and the user's part, called by the launcher.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
	}

	public class Activity : Context
	{
		sealed class WindowManagerImpl : IWindowManager
		{
			public WindowManagerImpl(Context context) { DefaultDisplay = new Display(context); }
			public Display DefaultDisplay { get; }
		}

		public Activity()
		{
			WindowManager = new WindowManagerImpl(this);
			BaseContext = new Context(Resources);
		}

		public Window Window { get; } = new Window();
		public IWindowManager WindowManager { get; }
		public Context BaseContext { get; }

		/// <summary>The permissions of the request the user has not answered yet, else null.</summary>
		public string[] PendingPermissions { get; private set; }
		public int PendingPermissionsRequestCode { get; private set; }

		/// <summary>The dialogs on screen, oldest first.</summary>
		public IList<Dialog> Dialogs { get; } = new List<Dialog>();

		public bool IsFinishing { get; private set; }

		/// <summary>The system's start of the activity (call on the main thread).</summary>
		public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		public void Finish() => IsFinishing = true;

		public void RequestPermissions(string[] permissions, int requestCode)
		{
			PendingPermissions = permissions;
			PendingPermissionsRequestCode = requestCode;
		}

		/// <summary>The user's answer to the pending permission request, as the phone's dialog hands it back.</summary>
		public void AnswerPermissionRequest(bool grant)
		{
			var permissions = PendingPermissions;
			if (permissions == null)
				return;
			PendingPermissions = null;
			var results = new Permission[permissions.Length];
			for (int i = 0; i < permissions.Length; i++)
			{
				results[i] = grant ? Permission.Granted : Permission.Denied;
				if (grant)
					Grant(permissions[i]);
			}
			OnRequestPermissionsResult(PendingPermissionsRequestCode, permissions, results);
		}

		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
		{
		}
	}

	public class Dialog
	{
		internal Dialog(Context context) { Context = context; }

		public Context Context { get; }
		public bool IsShowing { get; private set; }

		public void Show()
		{
			IsShowing = true;
			(Context as Activity)?.Dialogs.Add(this);
		}

		public void Dismiss()
		{
			IsShowing = false;
			(Context as Activity)?.Dialogs.Remove(this);
		}
	}

	public class AlertDialog : Dialog
	{
		EventHandler<DialogClickEventArgs> _itemsHandler;

		AlertDialog(Context context) : base(context) { }

		/// <summary>The list items the dialog shows.</summary>
		public string[] Items { get; private set; } = new string[0];

		/// <summary>The user taps item <paramref name="which"/>: the dialog closes and the items' handler runs.</summary>
		public void Choose(int which)
		{
			Dismiss();
			_itemsHandler?.Invoke(this, new DialogClickEventArgs(which));
		}

		public class Builder
		{
			readonly AlertDialog _dialog;

			public Builder(Context context) { _dialog = new AlertDialog(context); }

			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
			{
				_dialog.Items = items;
				_dialog._itemsHandler = handler;
				return this;
			}

			public AlertDialog Create() => _dialog;
		}
	}
}
