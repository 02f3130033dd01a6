/*
 * Fills a results card from a ParticipantModel: the nickname goes in as text, points and tie-break
 * are turned into strings with ToString, and the performance item is set to "0".
 */
using UI.Data;
using UnityEngine;

namespace UI.Components
{
    public class ChampionCard : MonoBehaviour
    {
        [SerializeField] private TMPro.TMP_Text _nickname;
        [SerializeField] private InfoItem _points;
        [SerializeField] private InfoItem _tieBreak;
        [SerializeField] private InfoItem _performance;

        public void Initialize(in ParticipantModel participantModel)
        {
            _nickname.text = participantModel.Nickname;
            _points.SetValue(participantModel.Points.ToString());
            _tieBreak.SetValue(participantModel.TieBreak.ToString());
            _performance.SetValue("0");
        }
    }
}
