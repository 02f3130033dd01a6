/*
 * Abstract MonoBehaviour base for the scene bootstraps. It gives them a view instantiator and
 * sprite and theme assets assigned in the Inspector, plus a Load/Unload pair to implement.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.Bootstrap
{
    public abstract class BootstrapBase : MonoBehaviour
    {
        [SerializeField]
        protected ViewInstantiator _viewInstantiator;

        [Header("ScriptableObjects")]
        [SerializeField]
        protected ScriptableObject _spriteData;
        [SerializeField]
        protected ScriptableObject _themeData;

        public abstract void Load(List<IModel> models);
        public abstract void Unload();
    }
}
