// Part of the stand-in for the music web service: the command-line entry point.
// Start: dotnet run --project stubs/MusicService -- --urls http://127.0.0.1:5055
namespace GarvaTo.MusicService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            MusicServiceApp.Build(args).Run();
        }
    }
}
