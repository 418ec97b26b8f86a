/*
 * Sends application log messages to a remote HTTP endpoint. The public Trace* overloads format
 * their arguments, check the matching level of the shared TraceSwitch, and pass the text to
 * PrepareMessage, which walks the stack to find the calling method and adds the thread id and
 * time. FlushMessage then gathers the platform, user, last API URL and exception details into form
 * fields, posts them through the shared WebConnector, and stores the parsed reply in LastResp.
 * Callers can await any Trace* call to know the post has finished.
 */
using System;
using System.Net;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Reflection;

namespace miriLio.Helpers
{
    public static class Logger
	{
		/// <summary>
		/// One connector instance is shared by every post this class makes.
		/// </summary>
		static WebConnector wc = new WebConnector();


		/// <summary>
		/// Ustawienia domyślne
		/// </summary>
		public static System.Diagnostics.TraceSwitch TraceSwitch = new System.Diagnostics.TraceSwitch("General", "Entire appliaction", "4");
        /// <summary>
        /// Sent as the "l" field with each message; null is sent as an empty string.
        /// </summary>
        public static string User { get; set; }

		/// <summary>
		/// Shape of the JSON reply from the log endpoint, also used as the failure value
		/// FlushMessage records when posting or parsing fails.
		/// </summary>
		public class resp
		{
			public bool success { get; set; }
			public String description { get; set; }
			public String code { get; set; }

			//przetważa na kod
			public String GetCode(String postfix)
			{
				// For example, code "EDB#9995", postfix "A" and success false give "EDB#9995-A!";
				// a success ends with "@" instead.
				return String.Format("{0}-{1}{2}", code, postfix, (success) ? "@" : "!");
			}
		}

		public static async Task TraceInformation(string message, params object[] parameters)
		{
			await TraceInformation(string.Format(message, parameters));
		}

		public static async Task TraceWarning(string message, params object[] parameters)
		{
			await TraceWarning(string.Format(message, parameters));
		}

		public static async Task TraceError(string message, Exception ex, params object[] parameters)
		{
			await TraceError(string.Format(message, parameters), ex);
		}

		public static async Task TraceError(string message)
		{
			// With a null exception only the message is posted, even when verbose tracing is on.
			await TraceError(message, null);
		}

		public static async Task TraceInformation(string message)
		{
			string method;

			if (TraceSwitch.TraceInfo)
			{
				string messageToShow = PrepareMessage(message, out method);
				await FlushMessage(messageToShow, method, "", null, "Information");
			}
		}

		public static async Task TraceVerbose(string message)
		{
			string method;

			if (TraceSwitch.TraceVerbose)
			{
				string messageToShow = PrepareMessage(message, out method);
				await FlushMessage(messageToShow, method, "", null, "Verbose");
			}
		}

		public static async Task TraceVerbose(string message, params object[] parameters)
		{
			await TraceVerbose(string.Format(message, parameters));
		}

		public static async Task TraceWarning(string message)
		{
			string method;

			if (TraceSwitch.TraceWarning)
			{
				string messageToShow = PrepareMessage(message, out method);
				await FlushMessage(messageToShow, method, "", null, "Warning");
			}
		}

		public static async Task TraceError(string message, Exception ex)
		{
			string method;

			if (TraceSwitch.TraceError)
			{
				string messageToShow = PrepareMessage(message, out method);

				// Exception text and WebException response bodies are sent only at verbose level;
				// otherwise the exception is dropped and the "ex" field becomes " --- ".
				if (TraceSwitch.TraceVerbose && ex != null)
					await FlushMessage(messageToShow, method, ex.ToString(), ex, "Error");
				else
					await FlushMessage(messageToShow, method, "", null, "Error");
			}
		}

		private static string PrepareMessage(string message, out string method)
		{
            // Frame 0 is PrepareMessage itself, so its declaring type identifies the logger, and
            // the search for the caller starts at frame 1.
            int level = 1;
            StackTrace stackTrace = new StackTrace(); 
			string myFullName = stackTrace.GetFrame(0).GetMethod().DeclaringType.FullName;
            StackFrame frame = stackTrace.GetFrame(level);
			MethodBase me = frame.GetMethod();
			try
			{
                // Skips the logger's frames, its async Trace* methods' state machines (nested types)
                // included, and the async plumbing that starts them, to reach the caller. If the
                // stack runs out, the null frame throws, and the catch keeps the last frame found.
                while (me.DeclaringType.FullName.StartsWith(myFullName) || me.DeclaringType.Namespace == "System.Runtime.CompilerServices")
				{
                    frame = stackTrace.GetFrame(++level);
					me = frame.GetMethod();
				}
			}
			catch
			{
				//no need to report this error ;)
			}
			// For example, thread 5 logging "saved" from App.Page.OnAppearing gives
			// "[5]<14:03:07>: App.Page: OnAppearing: saved".
			string output = string.Format("[{3}]<{4:HH:mm:ss}>: {0}: {1}: {2}", me.DeclaringType.FullName, me.Name, message, System.Threading.Thread.CurrentThread.ManagedThreadId, DateTime.Now);
			// Holds only the type and method name, posted separately as the "method" field.
			method = string.Format("{0}: {1}", me.DeclaringType.FullName, me.Name);
			return output;
		}

		public static resp LastResp { get; private set; }
		private static string GetExceptionInfo(WebException ex) {
			// Without a response, or if reading its body fails or yields nothing, no extra detail
			// is added.
			if (ex.Response == null) return "";
			try {
				Stream responseStream = ex.Response.GetResponseStream();
				StreamReader responseReader = new StreamReader(responseStream);
				string responseText = responseReader.ReadToEnd();
				if (!string.IsNullOrEmpty(responseText))
					return responseText;
			} catch {
			}
			return "";
		}

		private static async Task FlushMessage(string message, string method = "??", string stack_trace = "", Exception ex = null, string type = "Error")
		{
            // Appends the server's response body after a separator, whether the WebException is
            // the exception itself or its direct inner exception.
            if (ex != null && ex is WebException)
                    stack_trace = stack_trace + (" --------\r\n " + GetExceptionInfo(ex as WebException));
            else if (ex != null && ex.InnerException != null && ex.InnerException is WebException) {
                stack_trace = stack_trace + (" --------\r\n " + GetExceptionInfo(ex.InnerException as WebException));
            }
            if (stack_trace == null) stack_trace = "";
			Dictionary<string, string> par = new Dictionary<string, string>();
			// Picks the label that matches the platform the app is running on.
			par["os"] = Xamarin.Forms.Device.OnPlatform<string>("iOS", "Android", "WinPhone");
			par["msg"] = message ?? "";
			par["method"] = method ?? "";
			par["ex"] = ex != null?ex.GetType().ToString():" --- ";
			par["st"] = stack_trace;
			par["l"] = User ?? "";
			// Empty when the API object or its connector does not exist yet.
			par["url"] = App.api == null || App.api.connector == null?"":(App.api.connector.LastURL ?? "");
			par["resp"] = type ?? "";

			try {
				LastResp = new resp {
					code = "EDB#9995",
					description = "sent unsuccessfull",
					success = false
				} ;
				// The endpoint comes from the MIRILIO_LOG_URL environment variable, with a fixed
				// address when it is unset.
				Uri url = new Uri(Environment.GetEnvironmentVariable("MIRILIO_LOG_URL") ?? "http://logs.example/errorlog/logerror.php");
				var webPage = await wc.PostPage(url, par);
				string jsonBody = wc.GetString(webPage);
				// The reply is expected as JSON with success, description and code; any failure in
				// posting or parsing falls to the catch, which records the fixed failure code.
				LastResp  = JsonConvert.DeserializeObject<resp>(jsonBody);
			} catch {
				LastResp = new resp {
					code = "EDB#9995",
					description = "sent unsuccessfull",
					success = false
				};
			}
		}
	}
}
