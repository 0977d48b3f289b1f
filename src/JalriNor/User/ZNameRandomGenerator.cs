using System;

namespace JalriNor.User
{
    /// <summary>
    /// Makes player-like nicknames for bots and league rivals: an adjective and a noun, and
    /// sometimes a number, such as "GrimWolf" or "SwiftRaven42".
    /// </summary>
    public static class ZNameRandomGenerator
    {
        private static readonly string[] _adjectives =
        {
            "Grim", "Swift", "Dark", "Iron", "Silent", "Wild", "Brave", "Sly", "Mad", "Old",
            "Red", "Frost", "Stone", "Lucky", "Rusty", "Bold", "Shadow", "Golden", "Quick", "Lone",
        };

        private static readonly string[] _nouns =
        {
            "Wolf", "Raven", "Knight", "Thief", "Goblin", "Rogue", "Fox", "Hunter", "Troll", "Bear",
            "Blade", "Skull", "Dragon", "Viper", "Monk", "Baron", "Hawk", "Ghost", "Smith", "Orc",
        };

        private static readonly Random _random = new Random();

        public static string GetNickname()
        {
            lock (_random)
            {
                var name = _adjectives[_random.Next(_adjectives.Length)] + _nouns[_random.Next(_nouns.Length)];
                // About every third name gets a number, as players' names often do.
                if (_random.Next(3) == 0)
                {
                    name += _random.Next(1, 100).ToString();
                }
                return name;
            }
        }
    }
}
