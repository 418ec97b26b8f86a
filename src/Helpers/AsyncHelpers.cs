using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace miriLio.Helpers
{
	/// <summary>
	/// Runs an async method to completion on the calling thread. Meanwhile that thread serves the
	/// method's continuations through a synchronization context of its own, so blocking the UI
	/// thread this way does not deadlock on continuations that wait for it.
	/// </summary>
	public static class AsyncHelpers
	{
		public static void RunSync(Func<Task> task)
		{
			RunSync<bool>(async () =>
			{
				await task();
				return true;
			});
		}

		/// <summary>
		/// An exception of the task is thrown again here, with its original stack trace.
		/// </summary>
		public static T RunSync<T>(Func<Task<T>> task)
		{
			var oldContext = SynchronizationContext.Current;
			var context = new ExclusiveSynchronizationContext();
			SynchronizationContext.SetSynchronizationContext(context);
			T result = default(T);
			Exception error = null;
			try
			{
				context.Post(async _ =>
				{
					try
					{
						result = await task();
					}
					catch (Exception ex)
					{
						error = ex;
					}
					finally
					{
						context.EndMessageLoop();
					}
				}, null);
				context.BeginMessageLoop();
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(oldContext);
			}
			if (error != null)
			{
				ExceptionDispatchInfo.Capture(error).Throw();
			}
			return result;
		}

		/// <summary>
		/// Queues posted callbacks and runs them one by one on the thread that called
		/// BeginMessageLoop, until EndMessageLoop.
		/// </summary>
		class ExclusiveSynchronizationContext : SynchronizationContext
		{
			readonly BlockingCollection<Tuple<SendOrPostCallback, object>> items = new BlockingCollection<Tuple<SendOrPostCallback, object>>();
			bool done;

			public override void Post(SendOrPostCallback d, object state)
			{
				items.Add(Tuple.Create(d, state));
			}

			public override void Send(SendOrPostCallback d, object state)
			{
				throw new NotSupportedException("Send is not supported while running synchronously.");
			}

			/// <summary>
			/// Posted rather than set, so the loop wakes up and stops after what is queued before.
			/// </summary>
			public void EndMessageLoop()
			{
				Post(_ => done = true, null);
			}

			public void BeginMessageLoop()
			{
				while (!done)
				{
					var item = items.Take();
					item.Item1(item.Item2);
				}
			}

			public override SynchronizationContext CreateCopy()
			{
				return this;
			}
		}
	}
}
