/*
 * Gives code static access to UI sprites stored in a SpriteDataSerializable asset. The asset's
 * constructor records the first instance created as Instance. SpriteData's static constructor
 * copies that reference once, the first time any SpriteData member is touched. The asset must
 * therefore be loaded before SpriteData is first used; otherwise the cached reference stays null
 * and the getters throw NullReferenceException. An asset created later never replaces the cached
 * one.
 */
using UnityEngine;

namespace UI.Data
{
    public static class SpriteData
    {
        /// <summary>
        /// Assigned only by the static constructor and not refreshed afterward.
        /// </summary>
        private static SpriteDataSerializable SpriteDataSerializable;

        /// <summary>
        /// Each getter forwards to the cached asset without a null check.
        /// </summary>
        public static Sprite Notification { get => SpriteDataSerializable.Notification; }
        public static Sprite NotificationWithMark { get => SpriteDataSerializable.NotificationWithMark; }
        public static Sprite ChatWithNotification { get => SpriteDataSerializable.ChatWithNotification; }
        /// <summary>
        /// Returns the asset's plain Chat sprite; the property names differ between the two
        /// classes.
        /// </summary>
        public static Sprite ChatWithoutNotification { get => SpriteDataSerializable.Chat; }

        public static Sprite SwissSystem { get => SpriteDataSerializable.SwissSystem; }
        public static Sprite CircularSystem { get => SpriteDataSerializable.CircularSystem; }
        public static Sprite KnockoutSystem { get => SpriteDataSerializable.KnockoutSystem; }

        public static Sprite ShowContent { get => SpriteDataSerializable.ShowContent; }
        public static Sprite HideContent { get => SpriteDataSerializable.HideContent; }

        public static Sprite DefaultAvatar { get => SpriteDataSerializable.DefaultAvatar; }
        public static Sprite DefaultProfileBackground { get => SpriteDataSerializable.DefaultProfileBackground; }

        public static Sprite Play { get => SpriteDataSerializable.Play; }
        public static Sprite Pause { get => SpriteDataSerializable.Pause; }

        /// <summary>
        /// Runs once, before the first access to any SpriteData member, and copies whatever
        /// Instance holds at that moment.
        /// </summary>
        static SpriteData()
        {
            SpriteDataSerializable =
                SpriteDataSerializable.Instance;
        }
    }

    [CreateAssetMenu(menuName = "Data/SpriteData")]
    public class SpriteDataSerializable : ScriptableObject
    {
        /// <summary>
        /// Set by the constructor to the first instance created and never reset in this class.
        /// </summary>
        public static SpriteDataSerializable Instance;

        [Header("Profile notification")]
        [SerializeField]
        private Sprite _notification;
        [SerializeField]
        private Sprite _notificationWithMark;

        [Header("Chat notification")]
        [SerializeField]
        private Sprite _chat;
        [SerializeField]
        private Sprite _chatWithNotification;

        [Header("Tournament system icons")]
        [SerializeField]
        private Sprite _swissSystem;
        [SerializeField]
        private Sprite _circularSystem;
        [SerializeField]
        private Sprite _knockoutSystem;

        [SerializeField]
        [Header("Data display status")]
        private Sprite _showContent;
        [SerializeField]
        private Sprite _hideContent;

        [SerializeField]
        [Header("Default images")]
        private Sprite _defaultAvatar;
        [SerializeField]
        private Sprite _defaultProfileBackground;

        [Header("Button icons")]
        [SerializeField]
        private Sprite _play;
        [SerializeField]
        private Sprite _pause;

        public Sprite Notification { get => _notification; }
        public Sprite NotificationWithMark { get => _notificationWithMark; }
        public Sprite Chat { get => _chat; }
        public Sprite ChatWithNotification { get => _chatWithNotification; }

        public Sprite SwissSystem { get => _swissSystem; }
        public Sprite CircularSystem { get => _circularSystem; }
        public Sprite KnockoutSystem { get => _knockoutSystem; }

        public Sprite ShowContent { get => _showContent; }
        public Sprite HideContent { get => _hideContent; }

        public Sprite DefaultAvatar { get => _defaultAvatar; }
        public Sprite DefaultProfileBackground { get => _defaultProfileBackground; }

        public Sprite Play { get => _play; }
        public Sprite Pause { get => _pause; }

        /// <summary>
        /// Unity runs this constructor when it creates or loads the asset, and only the first
        /// construction sets Instance.
        /// </summary>
        public SpriteDataSerializable()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }
    }
}
