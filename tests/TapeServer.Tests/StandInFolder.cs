using System;
using System.IO;
using Xunit;

// The device stand-in reads its folder from the process environment, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TapeServer.Tests
{
    /// <summary>
    /// Points the kernel32 stand-in at a fresh folder for each test, with an optional library.
    /// </summary>
    public abstract class StandInFolder : IDisposable
    {
        protected readonly string Folder;

        protected StandInFolder(string library = null)
        {
            Folder = Path.Combine(Path.GetTempPath(), "tape-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            if (library != null)
                File.WriteAllText(Path.Combine(Folder, "library.txt"), library);
            Environment.SetEnvironmentVariable("TAPE_STANDIN_DIR", Folder);
        }

        protected TapeServerLTO34 OpenDrive()
        {
            var drive = new TapeServerLTO34(@"\\.\Tape0", true, true);
            drive.PrepareTape(PrepareTapeOperation.Load, false);
            drive.SetTapeParameters(SetAndGetTapeParametersOperationTypes.Media, new TapeSetMediaParameters { BlockSize = 0 });
            return drive;
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
