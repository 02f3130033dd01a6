/*
 * Registry of model instances that are looked up by type. SetModel adds a model without checking
 * for duplicates. TryGetModel returns the first registered model that can be used as T, and
 * TryGetModels returns all of them in the order they were added. Both write an exception-level log
 * entry when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using Classes;

namespace UI
{
    public class UIModels
    {
        private readonly List<IModel> models = new List<IModel>();

        public void SetModel(IModel model)
        {
            models.Add(model);
        }

        public bool TryGetModel<T>(out T requiredModel) where T : class
        {
            bool isModelAvailable = false;
            requiredModel = default(T);
            // OfType also matches subclasses and interface implementations, so asking for IModel
            // returns the first model added.
            foreach (T model in models.OfType<T>())
            {
                requiredModel = model;
                isModelAvailable = true;
                return isModelAvailable;
            }

            ValravioLogger.Log(LogType.Exeption, $"Class: '{nameof(UIModels)}', Method: '{nameof(TryGetModel)}', Message: 'isModelAvailable = false'");
            return isModelAvailable;
        }

        public bool TryGetModels<T>(out List<T> requiredModel) where T : class
        {
	        bool isModelsAvailable = false;
	        // The out list is always a new instance, and it is empty when false is returned.
	        requiredModel = new List<T>();
	        foreach (T model in models.OfType<T>())
	        {
		        requiredModel.Add(model);
		        isModelsAvailable = true;
	        }
	        if (!isModelsAvailable)
	        {
		        ValravioLogger.Log(LogType.Exeption, $"Class: '{nameof(UIModels)}', Method: '{nameof(TryGetModels)}', Message: 'isModelsAvailable = false'");
	        }

	        return isModelsAvailable;
        }
    }
}
