/*
 * Routes log messages by severity to up to three sinks: a Milestone delegate supplied by the
 * caller, log4net loggers, and the Windows event log under the ProbeDevices log. All state is
 * static. Two caches map a key to a log4net logger or an EventLog writer, and flags choose which
 * sinks are active. InitializeLog4Net should run first so the log4net repository is configured
 * from the XML file, and LogInMilestone supplies the delegate the Milestone sink calls. Each sink
 * is tried in its own try block, so one failing sink does not stop the others, and failures are
 * reported through LogException.
 */
using log4net;
using log4net.Config;
using log4net.Repository;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace TORDABEX.Probe.Utils.Log
{
	/// <summary>
	/// Logger Class
	/// </summary>
	public class Logger
    {
        /// <summary>
        /// Cache of event log writers keyed by the source type's Name. GetEventLog fills it on
        /// first use while holding a lock on this dictionary.
        /// </summary>
        private static readonly Dictionary<string, EventLog> _eventLogs = new Dictionary<string, EventLog>();
        /// <summary>
        /// Cache of log4net loggers keyed by a type's Name or by a name given to InitializeLog4Net.
        /// Both kinds share one key space, so a registered name equal to a type's Name is what
        /// GetLog4netLogger returns for that type.
        /// </summary>
        private static readonly Dictionary<string, ILog> _log4netLogs = new Dictionary<string, ILog>();

		/// <summary>
		/// Passed as the second argument of every Milestone delegate call.
		/// </summary>
		public const string WHERE = "ProbeDevice";

        public const string EVENT_LOG_NAME = "ProbeDevices";
		/// <summary>
		/// Entry size limit that only LogInfo uses, to split long messages into several event log
		/// entries.
		/// </summary>
		private const int MAX_CHARACTERS_ALLOWED_IN_EVENTLOG = 31839;

		/// <summary>
		/// Milestone starts enabled with no delegate. Until LogInMilestone supplies one, each
		/// LogInfo, LogError and LogFatal call also logs an "isn't initialized" exception.
		/// </summary>
		private static bool _logInMilestone = true;
		private static bool _logInEventViewer = false;
		private static Action<bool, string, string> _milestonLogMethod = null;

		/// <summary>
		/// Sets the flag and the delegate together. The delegate receives an error flag, WHERE and
		/// the text; the flag is false only when the call comes from LogInfo.
		/// </summary>
		public static void LogInMilestone(bool enableLog, Action<bool, string, string> milestoneLogMethod)
		{
			_logInMilestone = enableLog;
			_milestonLogMethod = milestoneLogMethod;
		}

		public static bool LogInEventViewer
		{
			get { return _logInEventViewer; }
			set { _logInEventViewer = value; }
		}

		public static bool DoLogInMilestone => _logInMilestone;

		private Logger()
		{
		}

		public static void InitializeLog4Net(Assembly assembly, FileInfo configFile)
		{
			// Configures the repository without pre-registering any loggers. Type loggers are
			// still created on demand by GetLog4netLogger.
			InitializeLog4Net(assembly, configFile, new string[] { });
		}

		public static void InitializeLog4Net(Assembly assembly, FileInfo configFile, Type[] types)
		{
			ILoggerRepository rep = LogManager.GetRepository(assembly);
			// ConfigureAndWatch also reloads the configuration when the file changes. If two types
			// share a Name, the registration loop below keeps the first logger stored.
			XmlConfigurator.ConfigureAndWatch(rep, configFile);

			foreach (Type type in types)
			{
				ILog l = LogManager.GetLogger(type);

				if (!_log4netLogs.ContainsKey(type.Name))
					_log4netLogs.Add(type.Name, l);
			}
		}

		public static void InitializeLog4Net(Assembly assembly, FileInfo configFile, string[] names)
		{
			ILoggerRepository rep = LogManager.GetRepository(assembly);
			XmlConfigurator.ConfigureAndWatch(rep, configFile);

			foreach (string name in names)
			{
				// Takes each named logger from the repository just configured, looked up by that
				// repository's name.
				ILog l = LogManager.GetLogger(rep.Name, name);

				if (!_log4netLogs.ContainsKey(name))
					_log4netLogs.Add(name, l);
			}
		}

		private static EventLog GetEventLog(Type source)
        {
            lock (_eventLogs)
            {
                // Reuses the writer already created for this type's Name, so the source check and
                // source creation run once per Name.
                if (_eventLogs.ContainsKey(source.Name))
                    return _eventLogs[source.Name];

                // A missing source is registered against the ProbeDevices log. Any exception
                // thrown here propagates to the catch block of the calling Log method.
                if (!EventLog.SourceExists(source.Name))
                {
                    EventLog.CreateEventSource(source.Name, EVENT_LOG_NAME);
                }

                EventLog el = new EventLog();
                el.Source = source.Name;
                el.Log = EVENT_LOG_NAME;
                _eventLogs.Add(source.Name, el);
                return el;
            }
        }

        private static ILog GetLog4netLogger(Type type)
        {            
            lock (_log4netLogs)
            {
                if (!_log4netLogs.ContainsKey(type.Name))
                {
                    ILog l = LogManager.GetLogger(type);               
                    _log4netLogs.Add(type.Name, l);
                }

                return _log4netLogs[type.Name];
            }
        }

        /// <summary>
        /// Get all inner exceptions message
        /// </summary>
        private static string GetExceptionsMessages(Exception ex, bool withStackTrace = true)
		{
			// Ends the recursion over InnerException. For example, an exception with one inner
			// exception yields two "Exception:" blocks, the outer one first.
			if (ex == null)
				return "";

            string result = string.Format("Exception: {0}\n", ex.Message);

            if (withStackTrace)
            {
                if (ex.StackTrace == null)
                    result += "Stacktrace is null\n";
                else
                    result += string.Format("Stacktrace: \n<<\n{0}\n>>\n", ex.StackTrace);
            }

            result += GetExceptionsMessages(ex.InnerException, withStackTrace);

            return result;
        }

        /// <summary>
        /// Logger : Debug
        /// </summary>
        public static void LogDebug(Type source, string message)
        {
			// Debug messages go only to log4net; the Milestone and event log sinks are not used at
			// this level.
			try
			{
				ILog log = GetLog4netLogger(source);
				log.Debug(message);
			}
			catch (Exception ex)
			{
				LogException(typeof(Logger), string.Format("Error in LogDebug(source={0},message{1})", source, message), ex);
			}
        }

        /// <summary>
        /// Logger : Tache mineure
        /// </summary>
        public static void LogInfo(Type source, string message)
        {
			if (_logInMilestone)
			{
				try
				{
					// A missing delegate is reported as an exception rather than thrown, and
					// log4net and the event log below are still written.
					if(_milestonLogMethod == null)
						LogException(typeof(Logger), new Exception("Can't log into Milestone, it isn't initialized"));
					else
						_milestonLogMethod(false, WHERE, source.ToString() + " - " + message);
				}
				catch (Exception ex)
				{
					LogException(typeof(Logger), string.Format("Error in LogInfo(source={0},message{1})", source, message), ex);
				}
			}

            try
            {
                ILog log = GetLog4netLogger(source);
                log.Info(message);
            }
            catch (Exception ex)
            {
				LogException(typeof(Logger), string.Format("Error in LogInfo(source={0},message{1})", source, message), ex);
            }

            if (_logInEventViewer)
            {
                try
                {
                    // Splits the message into entries of at most
                    // MAX_CHARACTERS_ALLOWED_IN_EVENTLOG characters. For example, a
                    // 70000-character message gives 70000 / 31839 + 1 = 3 entries of 31839, 31839
                    // and 6322 characters. An empty message still runs once and writes an empty
                    // entry.
                    for (int i = 0; i < message.Length / MAX_CHARACTERS_ALLOWED_IN_EVENTLOG + 1; i++)
					{
						int remaining = message.Length - i * MAX_CHARACTERS_ALLOWED_IN_EVENTLOG;
						string partialMessage = message.Substring(i * MAX_CHARACTERS_ALLOWED_IN_EVENTLOG, MAX_CHARACTERS_ALLOWED_IN_EVENTLOG > remaining ? remaining : MAX_CHARACTERS_ALLOWED_IN_EVENTLOG);
                        GetEventLog(source).WriteEntry(partialMessage, EventLogEntryType.Information);
                    }
                }
				catch (Exception ex)
				{
					LogException(typeof(Logger), string.Format("Error in LogInfo(source={0},message{1})", source, message), ex);
				}
			}
        }

        /// <summary>
        /// Logger : Erreur Mineure
        /// </summary>
        public static void LogError(Type source, string message)
        {
			if (_logInMilestone)
			{
				try
				{
					if (_milestonLogMethod == null)
						LogException(typeof(Logger), new Exception("Can't log into Milestone, it isn't initialized"));
					else
						_milestonLogMethod(true, WHERE, source.ToString()+" - "+message);

				}
				catch (Exception ex)
				{
					LogException(typeof(Logger), string.Format("Error in LogError(source={0},message{1})", source, message), ex);
				}
			}

            try
            {
                ILog log = GetLog4netLogger(source);
                log.Error(message);
            }
            catch (Exception ex)
            {
                LogException(typeof(Logger),string.Format("Error in LogError(source={0},message{1})", source, message),ex);
            }

            if (_logInEventViewer)
            {
                try
                {
                    // Unlike LogInfo, the whole message is written as a single entry without
                    // splitting at the size limit.
                    GetEventLog(source).WriteEntry(message, EventLogEntryType.Error);
                }
                catch (Exception ex)
                {
					LogException(typeof(Logger), string.Format("Error in LogError(source={0},message{1})", source, message), ex);
				}
            }
        }

        /// <summary>
        /// Logger : Erreur Majeure
        /// </summary>
        public static void LogException(Type source, Exception ex, bool withStackTrace = true)
        {
            // Formats the whole inner-exception chain as text, then passes the exception as well,
            // so log4net's Fatal call receives both.
            var exMessage = GetExceptionsMessages(ex, withStackTrace);
            LogException(source, exMessage, ex);
        }

        public static void LogException(Type source, string message, Exception ex)
        {

			// Every catch block in this method is empty, and a missing delegate is skipped
			// silently. The other methods report their own failures here, so a failing sink in
			// this method cannot call back into it.
			if (_logInMilestone)
			{
				try
				{
					if (_milestonLogMethod != null)
						_milestonLogMethod(true, WHERE, source.ToString() + " - " + message);
				}
				catch (Exception)
				{
				}
			}

			try
            {
                ILog log = GetLog4netLogger(source);
                // Logged at Fatal level with the exception attached, so in log4net LogException
                // and LogFatal share a level.
                log.Fatal(message, ex);
            }
            catch(Exception)
            {
			}

            if (_logInEventViewer)
            {
                try
                {
                    GetEventLog(source).WriteEntry(message, EventLogEntryType.Error);
                }
                catch (Exception )
                {
                }
            }
        }

        /// <summary>
        /// Logger : Erreur Majeure sans exception
        /// </summary>
        public static void LogFatal(Type source, string message)
        {
			if (_logInMilestone)
			{
				try
				{
					// Same missing-delegate handling as LogInfo. The Milestone text carries a
					// FATAL marker and the event log entry gets a FATAL prefix, while log4net
					// receives the plain message because its level already marks it as fatal.
					if (_milestonLogMethod == null)
						LogException(typeof(Logger), new Exception("Can't log into Milestone, it isn't initialized"));
					else
						_milestonLogMethod(true, WHERE, source.ToString() + " - FATAL - " + message);
				}
				catch (Exception ex)
				{
					LogException(typeof(Logger), string.Format("Error in LogFatal(source={0},message{1})", source, message), ex);
				}
			}

			try
            {
                ILog log = GetLog4netLogger(source);
                log.Fatal(message);
            }
            catch (Exception ex)
            {
                LogException(typeof(Logger),string.Format("Error in LogFatal(source={0},message{1})", source, message),ex);
            }

            if (_logInEventViewer)
            {
                try
                {
                    GetEventLog(source).WriteEntry("FATAL - " + message, EventLogEntryType.Error);
                }
                catch (Exception ex)
                {
					LogException(typeof(Logger), string.Format("Error in LogFatal(source={0},message{1})", source, message), ex);
				}
            }
        }
    }
}
