using System;

namespace Networking.Api.Models
{
    /// <summary>
    /// The two players of one game.
    /// </summary>
    [Serializable]
    public class GameData
    {
        public RatedUserData WhitePlayer;
        public RatedUserData BlackPlayer;
    }
}
