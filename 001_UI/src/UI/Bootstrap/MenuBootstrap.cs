/*
 * Builds a menu model collection from the supplied models through MenuModelBuilder and launches
 * the menu presenter with the inherited view instantiator. Unload unsubscribes that presenter, so
 * Load must have run before it. The extra view fields are not assigned here.
 */
using UI.Views;
using System.Collections.Generic;

namespace UI.Bootstrap
{
    public class MenuBootstrap : BootstrapBase
    {
        private UIMenuPresenter _uiMenuPresenter;
        private UI.Views.UtilitiesModel _utilityModel;
        private UI.Views.PopUpModel _tempModel;
        private UI.Views.SwissTournamentLobby _swissTournamentLobby;

        public override void Load(List<IModel> models)
        {
            var builder = new MenuModelBuilder();

            foreach (var model in models)
            {
                builder.AddModel(model);
            }

            var modelCollection = builder.Build();

            _uiMenuPresenter = new UIMenuPresenter(modelCollection, _viewInstantiator);
            _uiMenuPresenter.LaunchUI();
        }

        public override void Unload()
        {
            _uiMenuPresenter.Unsubscribe();
        }
    }
}
