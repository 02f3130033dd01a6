/*
 * Passes each supplied model to an AuthorizationModelBuilder, builds the collection, and launches
 * the authorization presenter with it. Unload must follow Load, because it unsubscribes the
 * presenter that Load created.
 */
using System.Collections.Generic;
using UI.Views;

namespace UI.Bootstrap
{
    public class AuthorizationBootstrap : BootstrapBase
    {
        private UIAuthorizationPresenter _uiAuthorizationPresenter;

        public override void Load(List<IModel> models)
        {
            var builder = new AuthorizationModelBuilder();

            foreach (var model in models)
            {
                builder.AddModel(model);
            }

            var modelCollection = builder.Build();

            _uiAuthorizationPresenter = new UIAuthorizationPresenter(modelCollection, _viewInstantiator);
            _uiAuthorizationPresenter.LaunchUI();
        }

        public override void Unload()
        {
            _uiAuthorizationPresenter.Unsubscribe();
        }
    }
}
