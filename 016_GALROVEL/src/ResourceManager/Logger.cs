/*
 * Lazily created single log writer for the resource manager, backed by ResourceManagerLog.log in
 * the working directory; Close tears it down so the next access builds a new one.
 */
using System.IO;

namespace GALROVEL.ResourceManager {
    class Logger {
        private StreamWriter _writter;
        private FileStream _fileStream;
        private static Logger _logger;

        private Logger() {
            // FileMode.Create overwrites an existing log, so every new instance starts with an
            // empty file.
            _fileStream = new FileStream("ResourceManagerLog.log", FileMode.Create);
            _writter = new StreamWriter(_fileStream);
        }

        public void Close() {
            _writter.Close();
            _fileStream.Close();
            // Clearing the shared instance makes the next LoggerInstance access reopen the file.
            _logger = null;
            _writter = null;
        }

        public static Logger LoggerInstance {
            get {
                if (_logger == null) {
                    _logger = new Logger();
                }
                return _logger;
            }
        }

        public StreamWriter Writter {
            get {
                return _writter;
            }
        }
    }
}
