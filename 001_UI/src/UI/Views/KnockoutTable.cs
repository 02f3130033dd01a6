/*
 * Builds a knockout bracket as columns of TourItem clones. The pair count halves with each column
 * (8, 4, 2, 1), and each column is spaced so it spans the same height as the first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.Views
{
    public class KnockoutTable : MonoBehaviour
    {
        private const int ElementHeight = 192;
        private const int FirstIndent = 64;

        [SerializeField] private TourItem _tourItem;
        [SerializeField] private Transform _tourItemsContent;
        
        private int _sizeFirstColumn;
        private int _indent;

        private List<TourItem> _tourItems = new List<TourItem>();
        private int _tempParisNumber = 8;

        public void Initialize()
        {
            // With 8 pairs, 8*192 + 8*64 = 2048, which is the height of the first column.
            _sizeFirstColumn = _tempParisNumber * ElementHeight + _tempParisNumber * FirstIndent;
            _indent = FirstIndent;

            ShowTable();
        }

        private void ShowTable()
        {
            TourItem tour = Instantiate(_tourItem, Vector3.zero, Quaternion.identity, _tourItemsContent);
            tour.gameObject.SetActive(true);
            tour.Initialize(_tempParisNumber, _indent);
            _tourItems.Add(tour);
            
            _tempParisNumber /= 2;

            if (_tempParisNumber > 0)
            {
                CalculateNewIndent(_tempParisNumber);
                ShowTable();
            }
        }
        
        private void CalculateNewIndent(int numberPairs)
        {
            // The gap is chosen so that n pairs of ElementHeight plus their gaps fill 2048. For
            // example, 4 pairs give (2048-768)/4 = 320, 2 pairs give 832 and 1 pair gives 1856.
            var newRangFirstColumn = _sizeFirstColumn - numberPairs * ElementHeight;

            _indent = newRangFirstColumn / numberPairs;
        }
    }
}
