/*
 * Copies the camera and game parameters assigned in the inspector into static fields during Awake.
 * Other code can then read them globally as MainCamera and GP_PARAMS, which stay null until that
 * Awake has run.
 */
using Classes;
using static InspectorFields;
using UnityEngine;

public class DataHandler : MonoBehaviour
{
    [SerializeField] private Camera _mainCamera;
    [SerializeField] private GameParamsClass _gameParams;
    
    public static Camera MainCamera => _s_mainCamera;
    
    public static GameParamsClass GP_PARAMS => _s_gpParams;
 
    private void Awake()
    {
        AssertsManager.AssertByNull(_mainCamera, "Не задан объект камеры!");
        _s_mainCamera = _mainCamera;

        AssertsManager.AssertByNull(_gameParams, "Не заданы данные параметров конфигурации!");
        _s_gpParams = _gameParams;
    }

    private static Camera _s_mainCamera;
    private static GameParamsClass _s_gpParams;
}
