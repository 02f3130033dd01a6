/*
 * Plain data holder for one news entry: an identifier, a title and an image string.
 */
namespace UI.Views.Models
{
    public class NewsData
    {
        public string NewsID;
        public string Title;
        public string Image;
    }
}
