// Stand-in for the app's server: entry point. `dotnet run --project stubs/server [-- --urls http://127.0.0.1:PORT]`.
namespace CyvoBex.Server;

internal static class Program
{
    private static void Main(string[] args)
    {
        ServerApp.Build(args).Run();
    }
}
