/*
 * String constants for scene names, each equal to its own identifier, so scene names are written
 * in one place.
 */
namespace RaiderHeroes.App.Scripts
{
    public static class GameSceneName
    {
        public const string None = "None";
        public const string Login = "Login";
        public const string Loading = "Loading";
        public const string City = "City";
        public const string World = "World";
        public const string Battle = "Battle";
        public const string Galaxy = "Galaxy";
        public const string Asteroid = "Asteroid";
        public const string Moon = "Moon";
        public const string DeadStar = "DeadStar";
    }
}
