/*
 * Writes timestamped messages to hourly text files and to the Windows event log. InitializeLogger
 * reads all settings once through ConfigReader: an on/off switch for each destination, a minimum
 * level for each, and the event source name. LogEvent formats a message once, then each enabled
 * destination applies its own level threshold. File writes lock on the Logger type, so they are
 * serialised across all instances in the process.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;

namespace PKUpload
{
	internal class Logger
	{
		#region Private Members
		private const String LOGFILE_DIR = "logs";
		private const LogLevel DEFAULT_LOG_LEVEL = LogLevel.Warning;
		private const String DEFAULT_APP_NAME = "PKUpload"; 
		private const bool DEFAULT_LOG_TO_FILE = true;
		private const bool DEFAULT_LOG_TO_EVENTLOG = true;
		private LogLevel _minEventLogLevel; 
		private LogLevel _minFileLogLevel; 
		private bool _logToEventLog;
		private bool _logToFile;
		private string _eventLogSource;
		#endregion

		#region Constructors
		public Logger()
		{
			// Passing null makes the source name come from the ApplicationName setting, or else
			// from the assembly name.
			this.InitializeLogger(null);
		}

		public Logger(String eventLogSourceName)
		{
			this.InitializeLogger(eventLogSourceName);
		}
		#endregion

		#region Public Methods
		public void LogEvent(LogLevel logLevel, String message)
		{
			String msg = FormatMessage(message, logLevel);
			if (_logToFile) LogToFile(logLevel, msg);
			if (_logToEventLog) LogToEventLog(logLevel, msg);
		}

		public string EventSourceName
		{
			get { return _eventLogSource; }
		}
		#endregion

		#region Private Methods
		private void InitializeLogger(String eventSourceName)
		{
			ConfigReader reader = ConfigReader.GetConfigReader();

			// Only "true", in any letter case, switches a destination on; a missing setting reads
			// as empty and leaves it off.
			_logToFile = (reader[@"Logging/LogToFile"].ToLower() == "true") ? true : false;
			_logToEventLog = (reader[@"Logging/LogToEventLog"].ToLower() == "true") ? true : false;
	
			String minEventLogLevel = reader[@"Logging/EventLogLevel"];
			// An empty setting defaults to Warning; otherwise the name is parsed ignoring case, so
			// "debug" gives LogLevel.Debug, and an unknown name makes Enum.Parse throw out of the
			// constructor.
			_minEventLogLevel = (minEventLogLevel == String.Empty) ? LogLevel.Warning : (LogLevel) Enum.Parse(typeof(LogLevel), minEventLogLevel, true);

			String minFileLogLevel = reader[@"Logging/FileLogLevel"];
			_minFileLogLevel = (minFileLogLevel == String.Empty) ? LogLevel.Warning : (LogLevel) Enum.Parse(typeof(LogLevel), minFileLogLevel, true);

			// An explicit argument wins over the ApplicationName setting, which wins over the
			// assembly name.
			if (eventSourceName != null)
			{
				_eventLogSource = eventSourceName;
			}
			else
			{
				String eventLogSource = reader[@"ApplicationName"];
				if (eventLogSource != String.Empty)
				{
					_eventLogSource = eventLogSource;
				}
				else
				{
					_eventLogSource = GetAssemblyName();
				}
			}
		}

		private void LogToFile(LogLevel logLevel, String message)
		{
			// Line breaks become spaces so each file entry stays on one line; the event log
			// receives the message unchanged.
			String messageToLog = message.Replace("\n", " ").Replace("\r", " ");
			// The threshold uses LogLevel's numeric order; a message passes when its value is at
			// or above the minimum.
			if (logLevel >= _minFileLogLevel) WriteToFile(messageToLog);
		}

		private void LogToEventLog(LogLevel logLevel, String message)
		{
			if (logLevel >= _minEventLogLevel) WriteToEventLog(message, GetEventLogEntryType(logLevel));
		}

		private EventLogEntryType GetEventLogEntryType(LogLevel logLevel)
		{
			// Debug and Info become Information, and any level not listed maps to Error.
			EventLogEntryType evtType = EventLogEntryType.Error;
			switch(logLevel)
			{
				case LogLevel.Debug:
				case LogLevel.Info:
					evtType = EventLogEntryType.Information;
					break;
				case LogLevel.Warning:
					evtType = EventLogEntryType.Warning;
					break;
				case LogLevel.Error:
					evtType = EventLogEntryType.Error;
					break;
				default:
					evtType = EventLogEntryType.Error;
					break;
			}
			return evtType;
		}

		private String FormatMessage(String message, LogLevel logLevel)
		{
			// Produces "(date time): Level: message", with the date and time formatted in the
			// current culture.
			return String.Format("({0} {1}): {2}: {3}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(), logLevel.ToString(), message);
		}

		private void WriteToFile(String message)
		{
			// Each message opens, appends to, flushes and closes the file, so no file handle is
			// kept between calls.
			lock(typeof(Logger))
			{
				TextWriter tw = this.GetOrCreateTextFileWriter();
				tw.WriteLine(message);
				tw.Flush();
				tw.Close();
			}
		}

		private void WriteToEventLog(String message, EventLogEntryType eventType)
		{
			EventLog.WriteEntry(_eventLogSource, message, eventType);
		}

		private TextWriter GetOrCreateTextFileWriter()
		{
			// The relative "logs" path resolves against the current working directory, not the
			// assembly's folder.
			DirectoryInfo logDirInfo = new DirectoryInfo(LOGFILE_DIR);
			if (! logDirInfo.Exists)
			{
				logDirInfo.Create();
			}
			String logFilename = GenerateLogFilename();
			// The true argument appends, so several writes within the same hour go to one file.
			StreamWriter textWriter = new StreamWriter(logDirInfo.FullName + Path.DirectorySeparatorChar + logFilename, true);
			return textWriter;
		}

		private String GenerateLogFilename()
		{
			// Year, month, day and hour are zero-padded, so a new file starts each hour; hour 7
			// gives a name ending in "-07.txt".
			return  String.Format("{0}-{1}-{2}-{3}.txt",
				String.Format(DateTime.Now.Year.ToString("0000")),
				String.Format(DateTime.Now.Month.ToString("00")),
				String.Format(DateTime.Now.Day.ToString("00")),
				String.Format(DateTime.Now.Hour.ToString("00")));
		}

		private String GetAssemblyName()
		{
			String assemblyNameClassPath = Assembly.GetExecutingAssembly().FullName;
			String naked = "";
			try
			{
				// FullName begins with the simple name followed by a comma and the version,
				// culture and key details, so the first comma-separated piece is the bare assembly
				// name.
				naked = assemblyNameClassPath.Split(',')[0];
			}
			catch
			{
				naked = DEFAULT_APP_NAME;	
			}
			return naked;
		}
		#endregion
	}
}
