/*
 * Clickable entry in an info list that reports its own index through OnInfoClick and hands its
 * selection look to an ItemColorPainter. Initialize stores the index and attaches the click
 * listener. Select and Unselect set a local flag and pass the call on to the painter, which
 * ignores hover changes while the item is selected.
 */
using System;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class InfoElement : MonoBehaviour
    {
        [SerializeField]
        private Button _button;

        [SerializeField]
        private Image _substrate;

        [SerializeField]
        private Image _smallOutline;

        [SerializeField]
        private Image _bigOutline;

        [SerializeField] 
        private GameObject _gradient;

        [SerializeField] 
        private ItemColorPainter _higlighter;

        private bool _isSelected;
        
        private int _index;
        
        public event Action<int> OnInfoClick;

        public virtual void Initialize(int index)
        {
            _index = index;
            _button.onClick.AddListener(() =>
            {
                OnInfoClick?.Invoke(_index);
            });
        }
        
        public void Select()
        {
            _isSelected = true;
            _higlighter.Select();
        }

        public void Unselect()
        {
            _isSelected = false;
            _higlighter.Unselect();
        }
    }
}
