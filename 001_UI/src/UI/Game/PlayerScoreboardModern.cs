/*
 * Extends the base board with avatar and background images, falling back to the default sprites
 * from SpriteData when the player model has none.
 */
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Game
{
    public class PlayerScoreboardModern : PlayerScoreboard
    {
        [SerializeField] private Image _avatar;
        [SerializeField] private Image _background;
        
        public override void Initialize(PlayerModel playerModel)
        {
            base.Initialize(playerModel);

            // Unity's overloaded null check also treats a destroyed sprite as missing.
            _avatar.sprite = playerModel.Avatar != null ? playerModel.Avatar : SpriteData.DefaultAvatar;
            _background.sprite = playerModel.Background != null ? playerModel.Background : SpriteData.DefaultProfileBackground;
        }
    }
}
