/*
 * Checks that the collected models are exactly a game model, two settings models, an end-game
 * model and a utilities model, then places them all into a new UIModels.
 */
using UI.Game;
using UI.Views;
using System;
using System.Collections.Generic;

namespace UI
{
    public class GameModelBuilder : IUIBuilder
    {
        /// <summary>
        /// The list is never cleared, so models added after a Build stay for the next one.
        /// </summary>
        private List<IModel>_loadedModels = new List<IModel>();

        private List<Type> _awaitedTypes;
        
        public IUIBuilder AddModel(IModel model)
        {
            _loadedModels.Add(model);
            return this;
        }

        public UIModels Build()
        {
            UIModels uiModels = new UIModels();
            _awaitedTypes = new List<Type>()
            {
                typeof(GameModel),
                typeof(SettingsModel),
                typeof(SettingsModel),
                typeof(EndGameModel),
                typeof(UtilitiesModel)
            };

            // With SettingsModel listed twice, five models are needed. Each match removes only one
            // list entry, so a single settings model leaves one entry behind and the second check
            // throws.
            if (_awaitedTypes.Count != _loadedModels.Count)
            {
                throw new UIBuilderAssemblyProcessException("GameModelBuilder: _awaitedTypes.Count != _loadedModels.Count");
            }

            foreach (IModel model in _loadedModels)
            {
                if (_awaitedTypes.Contains(model.GetType()))
                {
                    _awaitedTypes.Remove(model.GetType());
                }
            }
            
            if (_awaitedTypes.Count != 0)
            {
                throw new UIBuilderAssemblyProcessException("GameModelBuilder: _awaitedTypes.Count != 0");
            }

            foreach (IModel model in _loadedModels)
            {
                uiModels.SetModel(model);
            }
            
            return uiModels;
        }
    }
}
