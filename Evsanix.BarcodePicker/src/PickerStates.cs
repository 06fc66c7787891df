/*
 * Serializes picker startup and shutdown so that only one of the two callbacks runs at a time. The
 * public methods record the wanted state in m_bShouldRun under syncRoot. Unless a loop is already
 * pending, they switch to pending and launch mainLoop. runLoop keeps running startup or shutdown
 * until the last transition matches the wanted state, then completes, cancels or faults the queued
 * awaiters and sets m_state to stopped or started. A failure that no awaiter received goes to the
 * failed callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evsanix.Recognition;

namespace Evsanix.BarcodePicker
{
	internal class PickerStates
	{
		/// <summary>
		/// pending means a runLoop is in progress, and only that loop leaves pending, as it
		/// returns.
		/// </summary>
		private enum eState : byte
		{
			stopped,
			pending,
			started
		}

		private readonly object syncRoot     = new object();

		private const bool           bUseThreads = false;

		/// <summary>
		/// Awaiters queued by the async methods; they are only touched under syncRoot and each list
		/// is emptied whenever it is settled.
		/// </summary>
		private List<TaskCompletionSource<bool>>  m_awStart = new List<TaskCompletionSource<bool>>(2);
		private List<TaskCompletionSource<bool>>  m_awStop  = new List<TaskCompletionSource<bool>>(2);
		private readonly Func<Task>  m_startup;
		private readonly Func<Task>  m_shutdown;
		private readonly Action<Exception> m_failed;

		private eState               m_state;
		/// <summary>
		/// The most recently requested state; runLoop rereads it after every transition, so a later
		/// call overrides an earlier one still in flight.
		/// </summary>
		private bool                 m_bShouldRun;

		public PickerStates(Func<Task> startup, Func<Task> shutdown, Action<Exception> failed)
		{
			m_startup  = startup;
			m_shutdown = shutdown;
			m_failed   = failed;
		}

		private static Task addTask(List<TaskCompletionSource<bool>> list)
		{
			var tcs = new TaskCompletionSource<bool>();
			list.Add(tcs);
			return tcs.Task;
		}

		private static Task completed()
		{
			return Task.FromResult<bool>(true);
		}

		/// <summary>
		/// When the picker is not already started, the task completes after a successful startup,
		/// faults with the startup exception, or is cancelled if the loop ends up stopped instead.
		/// </summary>
		public Task startupAsync()
		{
			Logger.trace("startupAsync");

			Task ret = null;
			lock (syncRoot)
			{
				if (m_state == eState.started)
				{
					Logger.trace("picker already running");
					return completed();
				}

				m_bShouldRun = true;
				ret          = addTask(m_awStart);

				if (m_state == eState.pending)
				{
					Logger.trace("startupAsync: mainLoop already running.");
					return ret;
				}

				m_state = eState.pending;
			}

			// Called after the lock is released so the startup callback never runs while syncRoot
			// is held.
			mainLoop(true);
			return ret;
		}

		/// <summary>
		/// Queues no awaiter, so a startup failure here reaches the failed callback unless an async
		/// caller has queued one.
		/// </summary>
		public void startup()
		{
			Logger.trace("startup");

			lock (syncRoot)
			{
				if (m_state == eState.started)
				{
					Logger.trace("picker already running");
					return;
				}

				m_bShouldRun = true;

				if (m_state == eState.pending)
				{
					Logger.trace("startup: mainLoop already running");
					return;
				}
				
				m_state = eState.pending;
			}

			mainLoop(true);
		}

		public Task shutdownAsync()
		{
			Logger.trace("shutdownAsync");

			Task ret = null;
			lock (syncRoot)
			{
				if (m_state == eState.stopped)
				{
					Logger.trace("picker already stopped");
					return completed();
				}

				m_bShouldRun = false;
				ret          = addTask(m_awStop);

				if (m_state == eState.pending)
				{
					Logger.trace("shutdown: mainLoop already running");
					return ret;
				}
				
				m_state = eState.pending;
			}

			mainLoop(false);
			return ret;
		}

		public void shutdown()
		{
			Logger.trace("shutdown");

			lock (syncRoot)
			{
				if (m_state == eState.stopped)
				{
					Logger.trace("picker already stopped");
					return;
				}

				m_bShouldRun = false;

				if (m_state == eState.pending)
				{
					Logger.trace("shutdown: mainLoop already running");
					return;
				}
				
				m_state = eState.pending;
			}

			mainLoop(false);
		}

		private static List<TaskCompletionSource<bool>> getList(List<TaskCompletionSource<bool>> src)
		{
			var rst = src.ToList();
			src.Clear();
			return rst;
		}

		/// <summary>
		/// Runs the loop, then hands a failure that no awaiter received to the failed callback. It
		/// runs once the loop has left syncRoot and set m_state, so it may start or stop again.
		/// </summary>
		private async void mainLoop(bool shouldStart)
		{
			Exception failure = await runLoop(shouldStart);
			if (failure != null) m_failed(failure);
		}

		// NOTE: it does not seem safe to use async methods with arguments. We should clear this up
		// before moving on to async/await for all asynchronous calls in the picker
		private async Task<Exception> runLoop(bool shouldStart)
		{
			// state is the direction of the transition just run, or null before the first one;
			// failure keeps the latest exception no awaiter took.
			bool?    state = null;
			Exception e     = null;
			Exception failure = null;
			Logger.trace("Entering mainLoop");

			while (true)
			{
				lock(syncRoot)
				{
					if (state != null)
					{
						// Example: startup threw while running is still wanted, giving 0x1|0x2|0x4
						// = 0x7.
						int r = 0;
						if (m_bShouldRun)   r |= 0x1;
						if (state == true)  r |= 0x2;
						if (e != null)      r |= 0x4;

						// Cases that break settle the awaiters of the transition just run, then
						// loop to run the opposite one.
						switch(r)
						{
							// 0x0: shutdown succeeded
							case 0x0:
								complete(m_awStop);
								cancel  (m_awStart);
								m_state = eState.stopped;
								return failure;

							// 0x1: shutdown succeeded, but another startup is pending
							case 0x1:
								complete(m_awStop);
								break;

							// 0x2: startup succeeded, but another shutdown is pending
							case 0x2:
								complete(m_awStart);
								break;

							// 0x3: startup succeeded
							case 0x3:
								complete(m_awStart);
								cancel  (m_awStop);
								m_state = eState.started;
								return failure;

							// 0x4: shutdown failed
							case 0x4:
								// fail returns false when no stop awaiter was queued, as after the
								// synchronous shutdown, so the exception is kept for the failed
								// callback.
								if (!fail(m_awStop, e)) failure = e;
								cancel(m_awStart);
								m_state = eState.stopped;
								return failure;

							// 0x5: shutdown failed, but another startup is pending
							case 0x5:
								if (!fail(m_awStop, e)) failure = e;
								break;

							// 0x6: startup failed, and another shutdown is pending
							case 0x6:
								if (!fail(m_awStart, e)) failure = e;
								// After a failed startup the picker counts as stopped, so shutdown
								// awaiters complete.
								complete(m_awStop);
								m_state = eState.stopped;
								return failure;

							// 0x7: startup failed
							case 0x7:
								if (!fail(m_awStart, e)) failure = e;
								complete(m_awStop);
								m_state = eState.stopped;
								return failure;
						}
					}
					else if (m_bShouldRun != shouldStart)
					{
						// No transition ran: the awaiters of the state kept complete, the others are
						// cancelled.
						complete(m_bShouldRun ? m_awStart : m_awStop);
						cancel  (m_bShouldRun ? m_awStop : m_awStart);
						m_state = m_bShouldRun ? eState.started : eState.stopped;
                        return failure;
					}

					shouldStart = m_bShouldRun;
				}

				// m_state stays pending while the callback runs without the lock, so calls made
				// meanwhile only change m_bShouldRun and start no second loop.
				state = shouldStart;
				e     = null;

				try
				{
					var f = shouldStart ? m_startup : m_shutdown;
					Logger.trace("running state transition");
					await f();
					Logger.trace("state transition completed");
				}
				catch (Exception ex)
				{
					Logger.trace("state transition failed with {0}: {1}", ex.GetType().Name, ex.Message);
					e = ex;
				}
			}
		}

		/// <summary>
		/// The returned count lets fail tell whether any awaiter received the exception.
		/// </summary>
		private static int callAwaiters(List<TaskCompletionSource<bool>> list, Action<TaskCompletionSource<bool>> act)
		{
			foreach (var t in list)
			{
				act(t);
			}
			var rst = list.Count;
			list.Clear();
			return rst;
		}

		private static void complete(List<TaskCompletionSource<bool>> list)
		{
			callAwaiters(list, cs => cs.SetResult(true));
		}

		private static void cancel(List<TaskCompletionSource<bool>> list)
		{
			callAwaiters(list, cs => cs.SetCanceled());
		}

		private static bool fail(List<TaskCompletionSource<bool>> list, Exception ex)
		{
			return callAwaiters(list, cs => cs.SetException(ex)) > 0;
		}
	}
}
