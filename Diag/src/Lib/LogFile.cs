using System;
using System.IO;

namespace Diag
{
    /// <summary>
    /// The program's plain text log; nothing is written until Init names the file.
    /// </summary>
    public class LogFile
    {
        public static LogFile Current { get; } = new LogFile();

        private StreamWriter _writer;

        public string Filename { get; private set; }
        public bool IsInited => _writer != null;

        /// <summary>
        /// Opens the log, appending to an existing file only if append is set, and writes the
        /// command line first.
        /// </summary>
        public void Init(string fileName, CmdLine cmdLine, bool append)
        {
            lock (this)
            {
                _writer?.Dispose();
                _writer = new StreamWriter(fileName, append);
                Filename = fileName;
            }
            WriteAlways("Command line: " + string.Join(" ", cmdLine.Args));
        }

        public void Write(Exception exception)
        {
            WriteAlways(exception.ToString());
        }

        public void WriteAlways(string text)
        {
            lock (this)
            {
                _writer?.WriteLine($"{DateTime.Now:O} {text}");
            }
        }

        public void Flush()
        {
            lock (this)
            {
                _writer?.Flush();
            }
        }
    }
}
