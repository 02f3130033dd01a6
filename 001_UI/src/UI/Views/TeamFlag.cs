/*
 * Colors a team flag by team: White uses text color index 1, and every other team uses index 5.
 * The color is reapplied on each theme change until the object is destroyed.
 */
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class TeamFlag : MonoBehaviour
    {
        [SerializeField] private Image _flag;
        private OwnerTeam _team;

        public void Initialize(OwnerTeam team)
        {
            _team = team;
            SetColor();
            // The color is set once before subscribing, so the flag is correct even if no theme
            // change ever fires.
            ThemeData.OnColorThemeChange += SetColor;
        }

        private void SetColor()
        {
            if (_team == OwnerTeam.White)
            {
                _flag.color = ThemeData.GetElementColor(ColorsGroup.Text, 1);   
            }
            else
            {
                _flag.color = ThemeData.GetElementColor(ColorsGroup.Text, 5);
            }
        }
        
        private void OnDestroy()
        {
            ThemeData.OnColorThemeChange -= SetColor;
        }
    }
}
