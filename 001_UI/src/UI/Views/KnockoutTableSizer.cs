/*
 * Repeats the bracket arithmetic without building anything. FirstColumn stores the first column
 * height (pairs*192 + pairs*64). SecondColumn then recurses, halving the pair count while the
 * halved count is above 2.
 */
using UnityEngine;

namespace UI.Views
{
    public class KnockoutTableSizer : MonoBehaviour
    {
        private const int ElementHeight = 192;
        private const int FirstIndent = 64;

        private int _sizeFirstColumn;
        
        int top;
        int bot;
        int spacing;
        
        public void FirstColumn(int numberPairs)
        {
            _sizeFirstColumn = numberPairs * ElementHeight + numberPairs * FirstIndent;
            
            SecondColumn(numberPairs);
        }

        public void SecondColumn(int numberPairs)
        {
            var newRangFirstColumn = _sizeFirstColumn - numberPairs / 2 * ElementHeight;
            // For 8 pairs this gives (2048-768)/8/2 = 80, and the recursive call gives 1664/4/2 =
            // 208.
            var newIndent = newRangFirstColumn / numberPairs / 2;
            
            numberPairs /= 2;
            
            if (numberPairs > 2)
            {
                SecondColumn(numberPairs);
            }
        }
    }
}
