using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace Classes
{
    /// <summary>
    /// Helper-класс, который позволяет удобно получать "битовую" маску рендеринг-сетов,
    /// Мы позволяем максимум иметь 32 различных рендеринг-сета.
    /// </summary>
    public abstract class RenderingLayerMasksHelper
    {
        /// <summary>
        /// Получает значение "битовой" маски по её работу (буквенному названию, используемому в editor'е).
        /// При отсутствии <paramref name="name"/> кидает исключение
        /// <exception cref="ArgumentException"></exception> 
        /// </summary>
        public static uint MaskFromName(string name)
        {
            if (!_s_isInitialized)
            {
                Initialize();
            }

            if (!_s_renderingLayerBitFromMaskName.TryGetValue(name, out uint value))
            {
                // An unknown name throws an ArgumentException with no message.
                throw new ArgumentException();
            }

            return value;
        }

        /// <summary>
        /// Получает значение "битовой" маски по её работу (буквенному названию, используемому в editor'е)
        /// Обратный метод от <see cref="MaskFromName"/>
        /// При отсутствии <paramref name="index"/> бросает исключение
        /// <exception cref="ArgumentException"></exception>  
        /// </summary>
        public static string NameFromIndex(int index)
        {
            if (!_s_isInitialized)
            {
                Initialize();
            }

            // Masks are held in a uint, so only bits 0 to 31 are valid.
            if (index < 0 || index > 31)
            {
                throw new ArgumentException();
            }

            if (!_s_renderingLayerMaskNameFromBit.TryGetValue((uint)Math.Pow(2, index), out string value))
            {
                throw new ArgumentException();
            }
            
            return value;
        }
        
        /// <summary>
        /// The names are read once from the current render pipeline and cached, so layers renamed
        /// later are not seen. Lazy initialisation has no locking.
        /// </summary>
        private static void Initialize()
        {
            _s_renderingLayerBitFromMaskName = new Dictionary<string, uint>();
            _s_renderingLayerMaskNameFromBit = new Dictionary<uint, string>();

            string[] _renderingLayerMaskNames =
                GraphicsSettings.currentRenderPipeline.renderingLayerMaskNames;

            for (int idNameInRenderingLayerMask = 0; 
                 idNameInRenderingLayerMask < _renderingLayerMaskNames.Length; 
                 idNameInRenderingLayerMask++)
            {
                string layer = _renderingLayerMaskNames[idNameInRenderingLayerMask];
                // The bit value is 2 to the power of the index, so index 3 gives mask 8. Names
                // beyond index 31 do not fit in a uint.
                uint layerValue = (uint)Math.Pow(2, idNameInRenderingLayerMask);

                _s_renderingLayerMaskNameFromBit[layerValue] = layer;
                // Duplicate layer names keep the bit of the last occurrence.
                _s_renderingLayerBitFromMaskName[layer] = layerValue;
            }

            _s_isInitialized = true;
        }

        private static Dictionary<uint, string> _s_renderingLayerMaskNameFromBit;
        private static Dictionary<string, uint> _s_renderingLayerBitFromMaskName;

        private static bool _s_isInitialized;
    }
}
