/*
 * Shows one match entry with a themed result colour. Initialize applies the colour and subscribes
 * to theme changes so the colour is reapplied. OnDestroy removes that subscription.
 */
using TMPro;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class MatchInfoItem : MonoBehaviour
    {
        [SerializeField] private TMP_Text _number;
        [SerializeField] private TMP_Text _name;
        [SerializeField] private TMP_Text _rating;
        [SerializeField] private TeamFlag _team;
        [SerializeField] private TMP_Text _result;

        /// <summary>
        /// Each call adds another theme subscription. The model argument is not read here.
        /// </summary>
        public void Initialize(MatchInfoModel matchInfoModel)
        {
            SetResultColor();
            ThemeData.OnColorThemeChange += SetResultColor;
        }

        private void SetResultColor()
        {
            // The four assignments run in order, so only the last colour (Interactive group, index
            // 17) stays on the text.
            _result.color = ThemeData.GetElementColor(ColorsGroup.Text, 6);
            _result.color = ThemeData.GetElementColor(ColorsGroup.Text, 2);
            _result.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 26);
            _result.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 17);
        }

        private void OnDestroy()
        {
            ThemeData.OnColorThemeChange -= SetResultColor;
        }
    }

    /// <summary>
    /// A plain data holder for one match line: number, name, rating, team and result text.
    /// </summary>
    public class MatchInfoModel
    {
        public int Number;
        public string Name;
        public int Rating;
        public OwnerTeam Team;
        public string Result;
    }
}
