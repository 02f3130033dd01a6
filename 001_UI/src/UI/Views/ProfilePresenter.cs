/*
 * Takes the menu presenter, profile model and view but stores and binds none of them; Unsubscribe
 * does nothing.
 */
namespace UI.Views
{
    public class ProfilePresenter : IUnsubscribe
    {
        public ProfilePresenter(UIMenuPresenterBase uiMenuPresenter, ProfileModel profileModel, ProfileView profileView)
        {
        }

        public void Unsubscribe()
        {
        }
    }
}
