/*
 * Validates the menu screen's model set before building. The number of added models must equal the
 * fifteen expected entries, and each expected type must be matched by an added model of exactly
 * that type. Only then is every model passed to SetModel on a fresh UIModels.
 */
using System;
using System.Collections.Generic;
using UI.Views;

namespace UI
{
    public class MenuModelBuilder : IUIBuilder
    {
        /// <summary>
        /// Added models accumulate across Build calls; nothing empties this list.
        /// </summary>
        private List<IModel> _loadedModels = new List<IModel>();
        private List<Type> _awaitedTypes;

        public IUIBuilder AddModel(IModel model)
        {
            _loadedModels.Add(model);
            return this;
        }

        public UIModels Build()
        {
            UIModels uiModels = new UIModels();
            // The expected list is rebuilt on each Build because the matching loop removes entries
            // from it; SettingsModel appears twice, so two instances of it are required.
            _awaitedTypes = new List<Type>()
            {
                typeof(TopBarModel),
                typeof(CreateGameModel),
                typeof(NewsModel),
                typeof(InfoModel),
                typeof(ProfileModel),
                typeof(SettingsModel),
                typeof(SettingsModel),
                typeof(SystemSelectionModel),
                typeof(TournamentSelectionModel),
                typeof(SwissTournamentModelWrapper),
                typeof(CircularTournamentModel),
                typeof(KnockoutTournamentModel),
                typeof(QuickGameModel),
                typeof(GameConfigurationModel),
                typeof(UtilitiesModel)
            };

            if (_awaitedTypes.Count != _loadedModels.Count)
            {
                throw new UIBuilderAssemblyProcessException("MenuModelBuilder: _awaitedTypes.Count != _loadedModels.Count");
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
                throw new UIBuilderAssemblyProcessException("MenuModelBuilder: _awaitedTypes.Count != 0");
            }
            
            foreach (IModel model in _loadedModels)
            {
                uiModels.SetModel(model);
            }

            return uiModels;
        }
    }
}
