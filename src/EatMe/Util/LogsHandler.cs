using System;
using System.IO;
using BranoVex.Util;
using UnityEngine;

namespace EatMe.Util
{
    /// <summary>
    /// Writes the game's log to log.txt under persistentDataPath as it goes (the previous run's log
    /// is kept as log-prev.txt), with the stack trace of errors and exceptions, so a player's log
    /// can be read back for support.
    /// </summary>
    public class LogsHandler : Singleton<LogsHandler>
    {
        private const string LOG_FILE = "log.txt";
        private const string PREVIOUS_LOG_FILE = "log-prev.txt";

        private StreamWriter writer;

        protected override void OnInitialized()
        {
            base.OnInitialized();

            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                var path = Path.Combine(Application.persistentDataPath, LOG_FILE);
                if (File.Exists(path))
                {
                    File.Copy(path, Path.Combine(Application.persistentDataPath, PREVIOUS_LOG_FILE), true);
                }
                writer = new StreamWriter(new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite));
                writer.AutoFlush = true;
            }
            catch (Exception e)
            {
                // The game runs on without a log file.
                writer = null;
                UnityEngine.Debug.LogWarning("LogsHandler: no log file: " + e.Message);
                return;
            }

            Application.logMessageReceived += OnLogMessageReceived;
        }

        private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            try
            {
                writer.WriteLine("{0:HH:mm:ss.fff} [{1}] {2}", DateTime.Now, type, condition);
                if ((type == LogType.Error || type == LogType.Exception) && !string.IsNullOrEmpty(stackTrace))
                {
                    writer.WriteLine(stackTrace);
                }
            }
            catch (IOException)
            {
                // A full disk or a closed file stops the file log, never the game.
                Application.logMessageReceived -= OnLogMessageReceived;
            }
        }
    }
}
