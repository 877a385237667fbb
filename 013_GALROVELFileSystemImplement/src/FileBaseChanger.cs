using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TapeServer;

namespace GALROVEL.FileSystemImplement
{
    /// <summary>
    /// A changer reached without SCSI: a folder whose library.txt lists the elements, one a line,
    /// "transport|slot|ie|drive address [barcode]" (a barcode marks the element full). The n-th
    /// drive line is \\.\Tape&lt;n&gt;; moving a tape rewrites the file.
    /// </summary>
    public class FileBaseChanger
    {
        private readonly string _library;

        public FileBaseChanger(string folder)
        {
            _library = Path.Combine(folder, "library.txt");
        }

        /// <summary>
        /// Puts the tape whose barcode starts with barcode into the drive, the drive's own tape
        /// into the first empty import/export or storage slot.
        /// </summary>
        public int mountTapeByBarcode(string barcode, string driveAddress)
        {
            lock (this)
            {
                var elements = File.ReadAllLines(_library).Select(o => o.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    .Where(o => o.Length >= 2 && !o[0].StartsWith("#")).Select(o => new List<string>(o)).ToList();
                var tape = elements.FirstOrDefault(o => o.Count > 2 && o[2].StartsWith(barcode));
                if (tape == null)
                    throw new ChangerTapeExistanceException("tape isnt here");
                var unit = Regex.Match(driveAddress, @"^\\\\\.\\Tape(\d+)$", RegexOptions.IgnoreCase);
                var drive = elements.Where(o => o[0] == "drive").ElementAtOrDefault(unit.Success ? int.Parse(unit.Groups[1].Value) : 0);
                if (drive == null)
                    throw new Exception("changer server have no access to  tape server ");
                if (tape == drive)
                    return 0;
                if (drive.Count > 2)
                {
                    var empty = elements.First(o => (o[0] == "ie" || o[0] == "slot") && o.Count == 2);
                    empty.Add(drive[2]);
                    drive.RemoveAt(2);
                }
                drive.Add(tape[2]);
                tape.RemoveAt(2);
                File.WriteAllLines(_library, elements.Select(o => string.Join(" ", o)));
                return 0;
            }
        }
    }
}
