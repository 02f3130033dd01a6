/*
 * Pair cell that TourItem clones once per pair; Initialize is empty.
 */
using UnityEngine;

namespace UI.Views
{
    public class PairItem : MonoBehaviour
    {
        public void Initialize()
        {
        }
    }
}
