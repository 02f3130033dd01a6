/*
 * Data for a popup: observable title and message text, plus the models for its buttons.
 */
using System.Collections.Generic;
using UI.Data;
using Utils;

namespace UI.Views
{
    public class PopUpModel : IModel
    {
        public Observable<string> Title;
        public Observable<string> Message;
        public List<ButtonsModel> ButtonsModels;
    }
}
