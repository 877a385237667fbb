/*
 * Holds the data for one prompt: a path, a free-form state object, a wait handle and a
 * PromptResult.
 */
using System.Threading;

using GALROVEL.FileSystem;

namespace BackupService.Managers
{
    internal class promptUnit
    {
        /// <summary>
        /// AutoResetEvent, so each Set releases a single waiter and then resets on its own.
        /// </summary>
        private AutoResetEvent handle;
        private PromptResult resultValue;

        public string path
        {
            get;
            set;
        }

        public object state
        {
            get;
            set;
        }

        public AutoResetEvent Handle
        {
            get { return handle; }
            set { handle = value; }
        }

        public PromptResult ResultValue
        {
            get { return resultValue; }
            set { resultValue = value; }
        }
    }
}
