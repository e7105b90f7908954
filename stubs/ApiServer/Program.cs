// Stand-in for the ERP's cloud REST API, written from what the repositories in src/ send and read.
// Starts it for one account: dotnet run --project stubs/ApiServer -- EMAIL PASSWORD
using System;
using System.Threading;
using ApiServer;

if (args.Length != 2)
{
    Console.Error.WriteLine("usage: dotnet run --project stubs/ApiServer -- EMAIL PASSWORD");
    return 1;
}
var server = new StandInServer(args[0], args[1]);
server.Start();
Console.WriteLine("Stand-in API listening on " + StandInServer.Prefix + "api/ (Ctrl+C stops it)");
Thread.Sleep(Timeout.Infinite);
return 0;
