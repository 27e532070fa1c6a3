// The start: boots the game as the Unity player would and plays it from typed commands,
// one a line, on standard input (see README.md).
namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var game = Game.Boot();
            System.Console.WriteLine(game.Screen());
            game.Play(System.Console.In, System.Console.Out);
            return 0;
        }
    }
}
