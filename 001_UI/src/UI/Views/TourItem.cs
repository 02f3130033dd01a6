/*
 * One bracket column. Initialize clones the pair template once per pair under the content
 * transform, then sets the column's vertical layout from the gap it was given.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class TourItem : MonoBehaviour
    {
        [SerializeField] private VerticalLayoutGroup _verticalLayoutGroup;
        
        [SerializeField, Space] private PairItem _pairItem;
        [SerializeField] private Transform _pairItemsContent;
        
        private List<PairItem> _pairItems = new List<PairItem>();
        
        public void Initialize(int pairNumber, int space)
        {
            for (int i = 0; i < pairNumber; i++)
            {
                PairItem pair = Instantiate(_pairItem, Vector3.zero, Quaternion.identity, _pairItemsContent);
                pair.gameObject.SetActive(true);
                pair.Initialize();
                _pairItems.Add(pair);
            }
            
            SetParams(pairNumber, space);
        }

        private void SetParams(int pairNumber, int space)
        {
            // Half the gap goes above and below, with a full gap between pairs. For example, gap
            // 320 with 4 pairs gives 160 + 3*320 + 160 = 1280 of spacing.
            _verticalLayoutGroup.padding.top = space / 2;
            _verticalLayoutGroup.padding.bottom = space / 2;
            _verticalLayoutGroup.spacing = space;
        }
    }
}
