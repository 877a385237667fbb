using System.Runtime.CompilerServices;

// The tests drive the controller (internal) as Program does.
[assembly: InternalsVisibleTo("ApplicationServer.Tests")]
