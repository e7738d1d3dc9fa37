// Stand-in for SQL Server: listens on the loopback address (port 1433, or the first argument) and
// speaks enough TDS for SqlClient, handing each statement to MariaDB through MySqlConnector, one
// MariaDB connection per client connection, logged in with LOGIN7's database, user and password.
// MARIADB_HOST (default localhost) and MARIADB_PORT (default 3306) say where MariaDB is.
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn;

static class Program
{
    static async Task Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on {listener.LocalEndpoint}");
        while (true)
        {
            TcpClient client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(async () =>
            {
                using (client)
                {
                    try { await new TdsSession(client.GetStream()).RunAsync(); }
                    catch (Exception ex) when (ex is IOException || ex is EndOfStreamException || ex is SocketException) { }
                    catch (Exception ex) { Console.Error.WriteLine(ex); }
                }
            });
        }
    }
}
