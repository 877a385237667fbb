/*
 * Declares two internal exception types with fixed messages whose Id and FileName or Set
 * properties start empty and must be set by the thrower after construction.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Windows.Forms;
using GALROVEL.FileSystem;
using System.Resources;
using ApplicationServer.Data.Archive;

namespace ApplicationServer.Controller
{
    internal class InvalidFileNameException: Exception
    {
        public long Id { get;set;}
        public string FileName { get; set; }
        public InvalidFileNameException()
            : base("Invalid File Name")
        { }
    }

    internal class InvalidSetException : Exception
    {
        public long Id { get; set; }
        public string Set { get; set; }
        public InvalidSetException()
            : base("Invalid Set")
        { }
    }
}
