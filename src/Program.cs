/*
 * Entry point: runs Game1 until it exits, then disposes it.
 */
namespace MojaPierwszaGraXNA
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
