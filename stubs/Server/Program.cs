// Stand-in for the backend servers, which are not rebuilt.
namespace Backend;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 && int.TryParse(args[0], out int p) ? p : 1337;
        using var server = StandInServer.Start(port);
        Console.WriteLine("listening on " + server.Url);
        Thread.Sleep(Timeout.Infinite);
    }
}
