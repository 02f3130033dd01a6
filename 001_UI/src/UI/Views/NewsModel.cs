/*
 * Holds the preview list and the news content now shown. ShowNewsContent only raises
 * OnPreviewNewsClick with the requested id, for a listener to load that content.
 */
using System;
using UI.Data;
using Utils;

namespace UI.Views
{
    public class NewsModel : IModel
    {
        public ObservableList<Observable<PreviewNewsModel>> PreviewNewsModels;
        public Observable<NewsContentModel> NewsContentModel;

        public event Action<string> OnPreviewNewsClick;

        public void ShowNewsContent(string id)
        {
            OnPreviewNewsClick?.Invoke(id);
        }
    }
}
