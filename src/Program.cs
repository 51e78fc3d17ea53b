/*
 * Starts the program by running a Launcher, disposing it once Run returns.
 */
namespace Jukebox
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (var game = new Launcher())
            {
                game.Run();
            }
        }
    }
}
