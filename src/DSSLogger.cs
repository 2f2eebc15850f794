using System;
using System.Collections.Generic;
using System.IO;

namespace DSS.DSSLogger
{
	/// <summary>
	/// Log output of one component.
	/// </summary>
	public interface IDssLog
	{
		/// <summary>Writes an information line.</summary>
		void Info(string className, string funcName, string message);

		/// <summary>Writes an error line.</summary>
		void Error(string className, string funcName, string message);

		/// <summary>Writes a debug line.</summary>
		void Debug(string className, string funcName, string message);
	}

	/// <summary>
	/// Component a log line belongs to; each has its own file (&lt;component&gt;.log).
	/// </summary>
	public enum ComponentType
	{
		Common,
		DeviceOperation,
		DEVICE_MANAGER_DLL,
		NORMAL,
		DSS,
		OLYMPUS,
		FileDeviceLog,
		File_OperatorLog,
		CMD_EXEC_CLASS,
		FILECONT_CLASS,
		INTERNAL,
		TSP,
	}

	/// <summary>
	/// Hands out the file logger of each component.
	/// The folder is the environment variable DSS_LOG_DIR, else %TEMP%/DSSLog.
	/// </summary>
	public static class LogManager
	{
		/// <summary>Environment variable naming the log folder.</summary>
		private const string LogDirVariable = "DSS_LOG_DIR";

		private static readonly object syncRoot = new object();
		private static readonly Dictionary<ComponentType, IDssLog> loggers = new Dictionary<ComponentType, IDssLog>();

		/// <summary>
		/// Returns the (cached) logger of a component. Never throws.
		/// </summary>
		public static IDssLog GetFileLogger(ComponentType type)
		{
			lock (syncRoot)
			{
				IDssLog logger;
				if (!loggers.TryGetValue(type, out logger))
				{
					logger = new FileLogger(type.ToString() + ".log");
					loggers[type] = logger;
				}
				return logger;
			}
		}

		/// <summary>Folder the log files are written to (read on every write).</summary>
		internal static string GetLogDirectory()
		{
			string dir = Environment.GetEnvironmentVariable(LogDirVariable);
			if (string.IsNullOrEmpty(dir))
			{
				dir = Path.Combine(Path.GetTempPath(), "DSSLog");
			}
			return dir;
		}

		/// <summary>Appends one line to a log file; all files share one lock.</summary>
		internal static void Write(string fileName, string level, string className, string funcName, string message)
		{
			string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")
				+ "\t" + level
				+ "\t" + OneLine(className)
				+ "\t" + OneLine(funcName)
				+ "\t" + OneLine(message)
				+ Environment.NewLine;

			lock (syncRoot)
			{
				string dir = GetLogDirectory();
				Directory.CreateDirectory(dir);
				File.AppendAllText(Path.Combine(dir, fileName), line);
			}
		}

		private static string OneLine(string text)
		{
			if (text == null)
			{
				return "";
			}
			return text.Replace("\r", " ").Replace("\n", " ");
		}

		/// <summary>
		/// Logger that appends to one file.
		/// </summary>
		private sealed class FileLogger : IDssLog
		{
			private readonly string fileName;

			internal FileLogger(string fileName)
			{
				this.fileName = fileName;
			}

			public void Info(string className, string funcName, string message)
			{
				Write(fileName, "INFO", className, funcName, message);
			}

			public void Error(string className, string funcName, string message)
			{
				Write(fileName, "ERROR", className, funcName, message);
			}

			public void Debug(string className, string funcName, string message)
			{
				Write(fileName, "DEBUG", className, funcName, message);
			}
		}
	}
}
