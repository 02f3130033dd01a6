/*
 * Builds a game model collection from the supplied models through GameModelBuilder and launches
 * the game presenter with it and the inherited view instantiator. Unload depends on Load having
 * run first, because it unsubscribes that presenter.
 */
using System.Collections.Generic;
using UI.Data;
using UI.Game;
using UnityEngine;

namespace UI.Bootstrap
{
    public class GameBootstrap : BootstrapBase
    {
        private UIGamePresenter _uiGamePresenter;

        public override void Load(List<IModel> models)
        {
            var builder = new GameModelBuilder();

            foreach (var model in models)
            {
                builder.AddModel(model);
            }

            var modelCollection = builder.Build();

            _uiGamePresenter = new UIGamePresenter(modelCollection, _viewInstantiator);
            _uiGamePresenter.LaunchUI();
        }

        public override void Unload()
        {
            _uiGamePresenter.Unsubscribe();
        }
    }
}
