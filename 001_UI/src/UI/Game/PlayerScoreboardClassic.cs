/*
 * Classic scoreboard that does the base PlayerScoreboard setup and then shows the player's avatar,
 * using SpriteData.DefaultAvatar when it is null.
 */
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Game
{
    public class PlayerScoreboardClassic : PlayerScoreboard
    {
        [SerializeField] private Image _avatar;

        public override void Initialize(PlayerModel playerModel)
        {
            base.Initialize(playerModel);
            _avatar.sprite = playerModel.Avatar != null ? playerModel.Avatar : SpriteData.DefaultAvatar;
        }
    }
}
