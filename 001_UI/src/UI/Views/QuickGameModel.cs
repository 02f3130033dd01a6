/*
 * Times for a quick game search. CancelSearch only raises OnCancelClick.
 */
using System;

namespace UI.Views
{
    public class QuickGameModel : IModel
    {
        public int MainTime;
        public int AdditionalTime;

        public event Action OnCancelClick;

        public void CancelSearch()
        {
            OnCancelClick?.Invoke();
        }
    }
}
