// The tape file systems write ScsiCommands.X with only "using TapeServer;".
global using ScsiCommands = TapeServer.ScsiCommands;
