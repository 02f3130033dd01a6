/*
 * Collects models through chained AddModel calls. On Build it checks that exactly one sign-in, one
 * sign-up and one utilities model were supplied, and only then places them all into a new
 * UIModels.
 */
using UI.Views;
using System;
using System.Collections.Generic;

namespace UI
{
    public class AuthorizationModelBuilder : IUIBuilder
    {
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
                typeof(SignInModel),
                typeof(SignUpModel),
                typeof(UtilitiesModel)
            };

            if (_awaitedTypes.Count != _loadedModels.Count)
            {
                throw new UIBuilderAssemblyProcessException("AuthorizationBuilder: _awaitedTypes.Count != _loadedModels.Count");
            }

            foreach (IModel model in _loadedModels)
            {
                // Matching uses the exact runtime type, so a subclass of an awaited model does not
                // count. A model of an unawaited type with the right total leaves an awaited type
                // behind and fails the second check.
                if (_awaitedTypes.Contains(model.GetType()))
                {
                    _awaitedTypes.Remove(model.GetType());
                }
            }
            
            if (_awaitedTypes.Count != 0)
            {
                throw new UIBuilderAssemblyProcessException("AuthorizationBuilder: _awaitedTypes.Count != 0");
            }

            foreach (IModel model in _loadedModels)
            {
                uiModels.SetModel(model);
            }
            
            return uiModels;
        }
    }
}
