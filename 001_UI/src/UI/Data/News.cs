/*
 * Data for news: the full content of an item, and a lighter preview that carries a news type and a
 * preview cover. Both share a string Id.
 */
using UnityEngine;

namespace UI.Data
{
    public class NewsContentModel
    {
        public string Id;
        public Sprite Cover;
        public string Title;
        public string ExplanationTitle;
        public string Message;
    }

    public class PreviewNewsModel
    {
        public NewsType NewsType;
        public string Id;
        public string Title; 
        public string ExplanationTitle;
        public Sprite PreviewCover;
    }
}
