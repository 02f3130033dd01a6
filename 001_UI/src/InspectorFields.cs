/*
 * Nested serializable settings groups edited in the Unity inspector. Each class keeps private
 * [SerializeField] fields and exposes them through read-only properties, so code reads the
 * configured values but cannot change them. GameParamsClass splits into board folder names and
 * camera control values, reached through chains such as Board.Folders.FiguresName or
 * Scripts.Camera.SmoothFactor.
 */
using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// Serves only as an outer scope for the nested settings types and holds no data of its own.
/// </summary>
public class InspectorFields
{
    /// <summary>
    /// [System.Serializable] lets Unity store this plain class inside a component field and show
    /// its fields in the inspector.
    /// </summary>
    [System.Serializable]
    public class GameParamsClass
    {
        public GP_BoardParamsClass Board => _board;
        public GP_ScriptsParamsClass Scripts => _scripts;

        [SerializeField] private GP_BoardParamsClass _board;
        [SerializeField] private GP_ScriptsParamsClass _scripts;

        [System.Serializable]
        public class GP_BoardParamsClass
        {
            public _BoardFoldersClass Folders => _folders;
            [SerializeField] private _BoardFoldersClass _folders;

            [System.Serializable]
            public class _BoardFoldersClass
            {
                /// <summary>
                /// Names of the folders for figures, selected objects and highlighted objects,
                /// returned exactly as entered in the inspector.
                /// </summary>
                public string FiguresName => _folderFiguresName;
                public string SelectedName => _folderSelectedName;
                public string HighlightedName => _folderHighlightedName;

                [SerializeField] private string _folderFiguresName;
                [SerializeField] private string _folderSelectedName;
                [SerializeField] private string _folderHighlightedName;
            }
        }

        [System.Serializable]
        public class GP_ScriptsParamsClass
        {
            public _ScriptsCameraParamsClass Camera => _camera;
            [SerializeField] private _ScriptsCameraParamsClass _camera;

            [System.Serializable]
            public class _ScriptsCameraParamsClass
            {
                /// <summary>
                /// PivotPointObject is a scene reference set in the inspector, and the remaining
                /// properties are numeric tuning values.
                /// </summary>
                public GameObject PivotPointObject => _pivotPointObject;
                public float HorizontalSensitive => _horizontalSensitive;
                public float VerticalSensitive => _verticalSensitive;
                public float ZoomSensitive => _zoomSensitive;
                public float SmoothFactor => _smoothFactor;
                public float RotateSmoothFactor => _rotateSmoothFactor;
                public float MinimalZoomDistance => _minimalZoomDistance;
                public float MaximumZoomDistance => _maximumZoomDistance;
                public float MinimalVerticalAngle => _minimalVerticalAngle;
                public float MaximumVerticalAngle => _maximumVerticalAngle;
                public float MaximumVerticalAxisValueAbs => _maximumVerticalAxisValueAbs;

                [Tooltip("Объект, вокруг которого будет вращаться камера")]
                [SerializeField] private GameObject _pivotPointObject;

                /// <summary>
                /// [Range(0, 1)] limits only the inspector slider. Initializers such as .5f are
                /// defaults for a newly added component, and values saved with a scene or prefab
                /// take their place.
                /// </summary>
                [Tooltip("Горизонтальная чувствительность камеры")]
                [Range(0, 1)]
                [SerializeField] private float _horizontalSensitive = .5f;

                [Tooltip("Вертикальная чувствительность камеры")]
                [Range(0, 1)]
                [SerializeField] private float _verticalSensitive = .5f;

                [Tooltip("Чувствительность колесика мыши на изменение расстояния до объекта")]
                [Range(0, 1)]
                [SerializeField] private float _zoomSensitive = 1f;

                [Tooltip("Коэффициент сглаживания перемещения камеры")]
                [Range(0, 1)]
                [SerializeField] private float _smoothFactor = .5f;

                [Tooltip("Коэффициент сглаживания поворота камеры на объект")]
                [Range(0, 1)]
                [SerializeField] private float _rotateSmoothFactor = .5f;

                /// <summary>
                /// The defaults give a distance range of 5 to 15 around the pivot, and unlike the
                /// factors above, these fields have no Range attribute.
                /// </summary>
                [Tooltip("Минимальная дистанция до pivot")]
                [SerializeField] private float _minimalZoomDistance = 5;

                [Tooltip("Максимальная дистанция до pivot")]
                [SerializeField] private float _maximumZoomDistance = 15;

                /// <summary>
                /// The defaults allow tilts from 15 to 80, and the inspector does not keep the
                /// minimum below the maximum.
                /// </summary>
                [Tooltip("Минимальный уровень наклона камеры к горизонту")]
                [SerializeField] private float _minimalVerticalAngle = 15f;

                [Tooltip("Максимальный уровень наклона камеры к горизонту")]
                [SerializeField] private float _maximumVerticalAngle = 80f;

                /// <summary>
                /// Plain float with default 1 and no Range attribute.
                /// </summary>
                [Tooltip("Максимальное значение вертикальной оси до клиппинга")]
                [SerializeField] private float _maximumVerticalAxisValueAbs = 1;
            }
        }
    }
}
