/*
 * Connects the news view to the news model. Tab choices from the view filter the model's preview
 * list into a new list that the view rebuilds. Item clicks either show the already loaded content
 * again or ask the model for another id, and list and content changes in the model flow back to
 * the view. The constructor initializes the view before subscribing, and Unsubscribe undoes each
 * subscription made in Subscribe.
 */
using Classes;
using UI.Data;
using Utils;

namespace UI.Views
{
    public class NewsPresenter : IUnsubscribe
    {
        private readonly UIMenuPresenter _uiMenuPresenter;
        private readonly NewsView _newsView;
        private readonly NewsModel _newsModel;
        
        /// <summary>
        /// The filter used when previews are added or removed. It holds the enum's default value
        /// until a tab is chosen.
        /// </summary>
        private NewsType _selectedNewsType;
        
        public NewsPresenter(UIMenuPresenterBase presenter, NewsModel newsModel, NewsView newsView)
        {
            // For any other presenter type, the constructor logs and returns, leaving the model
            // and view unset and nothing subscribed.
            if (presenter is not UIMenuPresenter uiMenuPresenter)
            {
                ValravioLogger.Log(LogLevel.Error,
                    "Class: 'NewsPresenter', Method: 'ctor', Message: 'presenter is not UIMenuPresenter'");
                return;
            }

            _uiMenuPresenter = uiMenuPresenter;

            _newsModel = newsModel;
            _newsView = newsView;

            // The view builds its list here and may select its first item before Subscribe
            // attaches NewsClick, so that first selection reaches no presenter handler.
            _newsView.Initialize(newsModel);

            Subscribe();
        }

        public void Unsubscribe()
        {
            // View events are detached before the model check, so they are removed even when the
            // model is incomplete.
            _newsView.OnSelectNewsType -= SelectNewsType;
            _newsView.OnNewsClick -= NewsClick;

            if (_newsModel == null
                || _newsModel.PreviewNewsModels == null
                || _newsModel.NewsContentModel == null)
            {
                ValravioLogger.Log(LogLevel.Error,
                    "Class: 'NewsPresenter', Method: 'Subscribe', Message: '_newsModel == null || _newsModel.PreviewNewsModels == null || _newsModel.NewsContentModel == null'");
                return;
            }

            _newsModel.PreviewNewsModels.ItemAdded -= AddPreviewNews;
            _newsModel.PreviewNewsModels.ItemRemoved -= RemovePreviewNews;
            _newsModel.NewsContentModel.ValueChanged -= ShowNewsContent;
        }

        private void Subscribe()
        {
            _newsView.OnSelectNewsType += SelectNewsType;
            _newsView.OnNewsClick += NewsClick;

            if (_newsModel == null
                || _newsModel.PreviewNewsModels == null
                || _newsModel.NewsContentModel == null)
            {
                ValravioLogger.Log(LogLevel.Error,
                    "Class: 'NewsPresenter', Method: 'Subscribe', Message: '_newsModel == null || _newsModel.PreviewNewsModels == null || _newsModel.NewsContentModel == null'");
                return;
            }

            _newsModel.PreviewNewsModels.ItemAdded += AddPreviewNews;
            _newsModel.PreviewNewsModels.ItemRemoved += RemovePreviewNews;
            _newsModel.NewsContentModel.ValueChanged += ShowNewsContent;
        }

        private void SelectNewsType(NewsType newsType)
        {
            _selectedNewsType = newsType;
            // A new list is built, so the model's list is not changed here; its entries are the
            // same Observable instances.
            ObservableList<Observable<PreviewNewsModel>> sortedNewsModel =
                new ObservableList<Observable<PreviewNewsModel>>();

            foreach (Observable<PreviewNewsModel> previewNewsModel in _newsModel.PreviewNewsModels)
            {
                // For example, previews of types A, B and A filtered by A give a two-item list,
                // while All keeps all three.
                if (newsType == NewsType.All)
                {
                    sortedNewsModel.Add(previewNewsModel);
                    continue;
                }

                if (previewNewsModel.Value.NewsType != newsType) continue;
                sortedNewsModel.Add(previewNewsModel);
            }

            _newsView.ShowNewsList(sortedNewsModel);
        }

        private void ShowNewsContent(NewsContentModel current, NewsContentModel previous)
        {
            _newsView.ShowNewsContent(current);
        }

        private void NewsClick(string id)
        {
            // The view clears its content panel on every tab switch and then selects its first
            // item. A click on the id already loaded is therefore answered by showing the stored
            // content again, without asking the model.
            if (_newsModel.NewsContentModel.Value != null && id == _newsModel.NewsContentModel.Value.Id)
            {
                _newsView.ShowNewsContent(_newsModel.NewsContentModel.Value);
            }
            else
            {
                // The model raises OnPreviewNewsClick. The content reaches the view only when
                // NewsContentModel changes and ShowNewsContent runs.
                _newsModel.ShowNewsContent(id);
            }
        }

        private void AddPreviewNews(ObservableList<Observable<PreviewNewsModel>> sender,
            ListChangedEventArgs<Observable<PreviewNewsModel>> e)
        {
            NewsType newsType = e.item.Value.NewsType;
            
            // The list is rebuilt only when the added item is visible under the current filter; an
            // item of another type changes nothing on screen.
            if (_selectedNewsType == NewsType.All)
            {
                SelectNewsType(NewsType.All);
            }
            else
            {
                if (newsType == _selectedNewsType)
                {
                    SelectNewsType(_selectedNewsType);
                }
            }
        }

        private void RemovePreviewNews(ObservableList<Observable<PreviewNewsModel>> sender,
            ListChangedEventArgs<Observable<PreviewNewsModel>> e)
        {
            NewsType newsType = e.item.Value.NewsType;
            
            // Same rule as AddPreviewNews, applied to removed items.
            if (_selectedNewsType == NewsType.All)
            {
                SelectNewsType(NewsType.All);
            }
            else
            {
                if (newsType == _selectedNewsType)
                {
                    SelectNewsType(_selectedNewsType);
                }
            }
        }
    }
}
