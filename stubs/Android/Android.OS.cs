// Stand-in for Android (Android.OS): a plain Bundle and Build, and the main thread's looper, a single
// dedicated thread pumping a queue, with its own SynchronizationContext as Android's looper has.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
	public class Bundle
	{
	}

	public enum BuildVersionCodes
	{
		M = 23,
		R = 30,
	}

	public static class Build
	{
		public static class VERSION
		{
			public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
			public static string Release => "11";
		}

		/// <summary>Build.UNKNOWN, as a device gives an app that holds no privileged permission.</summary>
		public static string GetSerial() => "unknown";
	}

	/// <summary>A thread that runs the messages of its queue one after another.</summary>
	public sealed class Looper
	{
		static readonly object s_lock = new object();
		static Looper s_main;

		public static Looper MainLooper
		{
			get { lock (s_lock) return s_main ??= new Looper("main"); }
		}

		public Thread Thread { get; }
		public MessageQueue Queue { get; } = new MessageQueue();
		public bool IsCurrentThread => Thread.CurrentThread == Thread;

		Looper(string name)
		{
			Thread = new Thread(() =>
			{
				SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
				Queue.Loop();
			}) { Name = name, IsBackground = true };
			Thread.Start();
		}
	}

	public sealed class MessageQueue
	{
		readonly BlockingCollection<Action> _messages = new BlockingCollection<Action>();
		int _pending;
		long _lastActive = Stopwatch.GetTimestamp();

		/// <summary>True when no message waits or runs.</summary>
		public bool IsIdle => Volatile.Read(ref _pending) == 0;

		/// <summary>Stand-in: how long ago the last message finished (zero while one waits or runs).</summary>
		public TimeSpan IdleFor => IsIdle ? Stopwatch.GetElapsedTime(Interlocked.Read(ref _lastActive)) : TimeSpan.Zero;

		/// <summary>Stand-in: the async void calls begun on this thread that have not ended yet.</summary>
		public int Operations => Volatile.Read(ref _operations);

		internal int _operations;

		internal void Enqueue(Action message)
		{
			Interlocked.Increment(ref _pending);
			_messages.Add(message);
		}

		internal void Loop()
		{
			foreach (var message in _messages.GetConsumingEnumerable())
			{
				try { message(); }
				catch (Exception e) { Android.Runtime.AndroidEnvironment.RaiseUncaught(e); }
				finally
				{
					Interlocked.Exchange(ref _lastActive, Stopwatch.GetTimestamp());
					Interlocked.Decrement(ref _pending);
				}
			}
		}
	}

	public class Handler
	{
		public Handler(Looper looper) { Looper = looper; }

		public Looper Looper { get; }

		public bool Post(Action action)
		{
			Looper.Queue.Enqueue(action);
			return true;
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => Post(action), TaskScheduler.Default);
			return true;
		}
	}

	sealed class LooperSynchronizationContext : SynchronizationContext
	{
		readonly Looper _looper;

		public LooperSynchronizationContext(Looper looper) { _looper = looper; }

		public override void Post(SendOrPostCallback d, object state) => _looper.Queue.Enqueue(() => d(state));

		public override void Send(SendOrPostCallback d, object state)
		{
			if (_looper.IsCurrentThread) { d(state); return; }
			using var done = new ManualResetEventSlim();
			Exception error = null;
			_looper.Queue.Enqueue(() => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } });
			done.Wait();
			if (error != null) throw error;
		}

		public override void OperationStarted() => Interlocked.Increment(ref _looper.Queue._operations);

		public override void OperationCompleted() => Interlocked.Decrement(ref _looper.Queue._operations);

		public override SynchronizationContext CreateCopy() => this;
	}
}
