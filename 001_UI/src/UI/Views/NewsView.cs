/*
 * Screen that lists news previews and shows the selected entry's content. Each time a list is
 * shown, the old item instances are destroyed and new ones are cloned from a template. The first
 * item is then selected automatically, which raises OnNewsClick with its id. Tab clicks from the
 * menu clear the content panel and are passed on as OnSelectNewsType, so the presenter can filter
 * the list.
 */
using System;
using System.Collections.Generic;
using Classes;
using UI.Components;
using UI.Data;
using UnityEngine;
using Utils;

namespace UI.Views
{
    public class NewsView : View
    {
        [SerializeField] [Space] private NewsItem _newsItem;
        [SerializeField] private Transform _newsItemContent;

        [Space]
        [SerializeField] private NewsContent _newsContent;
        
        [Space]
        [SerializeField] private NewsMenu _newsMenu;
        
        /// <summary>
        /// The live item instances. Each one is subscribed to SelectNewsItem, and ClearNewsList and
        /// Unsubscribe use this list to detach them.
        /// </summary>
        private readonly List<NewsItem> _newsItems = new List<NewsItem>();

        public event Action<string> OnNewsClick;
        public event Action<NewsType> OnSelectNewsType;

        public override void Initialize(IModel model)
        {
            _newsMenu.Initialize();
            _newsContent.Initialize();

            // The menu subscription comes before the model type check, so tab clicks are forwarded
            // even when the model has the wrong type.
            Subscribe();

            if (model is not NewsModel newsModel)
            {
                ValravioLogger.Log(LogLevel.Error,
                    "Class: 'NewsView', Method: 'Initialize', Message: 'model is not NewsModel'");
                return;
            }

            if (newsModel.NewsContentModel != null)
            {
                _newsContent.ShowNewsContent(newsModel.NewsContentModel);
            }

            CreateNewsList(newsModel.PreviewNewsModels);
        }

        public override void Show()
        {
            base.Show();
            _newsMenu.EnableWaitingHover();
        }

        public override void Hide()
        {
            base.Hide();
            _newsMenu.DisableWaitingHover();
        }

        public void ShowNewsList(ObservableList<Observable<PreviewNewsModel>> sortedNewsModel)
        {
            CreateNewsList(sortedNewsModel);
        }

        public void ShowNewsContent(NewsContentModel newsContentModel)
        {
            _newsContent.ShowNewsContent(newsContentModel);
        }

        public override void Unsubscribe()
        {
            foreach (NewsItem newsItem in _newsItems)
            {
                newsItem.OnNewsClick -= SelectNewsItem;
            }

            _newsMenu.OnTabClick -= SelectNewsType;
        }

        protected override void Subscribe()
        {
            _newsMenu.OnTabClick += SelectNewsType;
        }

        private void SelectNewsType(NewsType newsType)
        {
            _newsContent.ClearNewsContent();
            OnSelectNewsType?.Invoke(newsType);
        }

        private void CreateNewsList(in ObservableList<Observable<PreviewNewsModel>> newsModel)
        {
            ClearNewsList();

            foreach (Observable<PreviewNewsModel> previewNewsModel in newsModel)
            {
                // Clones are parented to _newsItemContent and activated explicitly, so the
                // template itself can stay inactive.
                NewsItem newInstance = Instantiate(_newsItem, Vector3.zero, Quaternion.identity, _newsItemContent);
                newInstance.gameObject.SetActive(true);
                newInstance.Initialize(previewNewsModel);
                newInstance.OnNewsClick += SelectNewsItem;
                _newsItems.Add(newInstance);
            }

            // An empty list selects nothing and raises no OnNewsClick, so the content panel keeps
            // whatever state it had.
            if (newsModel.Count == 0)
            {
                return;
            }

            const int indexOfFirstNewsItem = 0;
            _newsItems[indexOfFirstNewsItem].Select();
            // Selecting the first item raises OnNewsClick, so showing a list also requests content
            // for its first entry.
            SelectNewsItem(_newsItems[indexOfFirstNewsItem]);
        }

        private void ClearNewsList()
        {
            foreach (NewsItem newsItem in _newsItems)
            {
                newsItem.OnNewsClick -= SelectNewsItem;
                // The handler is removed before Destroy, which Unity defers to the end of the
                // frame, so an outgoing item can no longer reach SelectNewsItem.
                Destroy(newsItem.gameObject);
            }

            _newsItems.Clear();
        }

        private void SelectNewsItem(NewsItem newsItem)
        {
            // Only the item passed in stays selected, matched by reference; every other item is
            // unselected.
            foreach (NewsItem item in _newsItems)
            {
                if (item == newsItem)
                {
                    item.Select();
                }
                else
                {
                    item.Unselect();
                }
            }

            OnNewsClick?.Invoke(newsItem.Id);
        }

        private void OnDestroy()
        {
            Unsubscribe();
        }
    }
}
