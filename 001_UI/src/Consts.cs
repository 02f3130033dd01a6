using UnityEngine;

/// <summary>
/// Общие константы приложения: имена сцен и слоёв, параметры логгера, API и камеры.
/// </summary>
public static class Consts
{
    // Сцены (загружаются по имени; индексы: 0 - заставка, 1 - главное меню)
    public const string SCENES_MAIN_MENU_NAME = "MainMenu";
    public const string SCENES_IN_GAME_NAME = "InGame";
    public const string SCENES_AUTHORIZATION_NAME = "Authorization";

    // Башни: на доске 32 фигуры, выше башня быть не может
    public const int MAX_FIGURES_IN_TOWER = 32;

    // Слои Unity (см. таблицу слоёв)
    public const string LAYER_DEFAULT_NAME = "Default";
    public const string LAYER_FIGURES_NAME = "Figures";
    public const string LAYER_BOARD_NAME = "Board";
    public const float MAX_RAYCAST_DISTANCE = 1000f;

    // Слои рендеринга (обводка фигур)
    public const string RENDER_LAYER_DEFAULT_NAME = "Default";
    public const string RENDER_LAYER_OUTLINE_NAME = "Outline";

    // Логгер
    public const string LOGGER_FILE_RELATIVE_PATH = "/log.txt";
    public const int LOGGER_FILE_MAX_SIZE_MB = 5;
    public static readonly string[] LOGGER_STACK_EXCLUDED_UNITY_CLASSES_NAMES =
    {
        "Classes.ValravioLogger",
        "Classes.Diagnostics",
        "UnityEngine.Debug",
        "UnityEngine.Application",
    };

    // Экран
    public static readonly Resolution MIN_SCREEN_SIZE = new() { width = 1024, height = 768 };

    // API
    public const int API_ERRORS_COUNT_BEFORE_CLOSE = 3;
    // Токен считается истёкшим на 30 с раньше срока, чтобы успеть его обновить
    public const int API_EXP_TIME_ADDITIONAL_TIME_S = -30;
    public const float API_UPDATE_TOURNAMENTS_HEADERS_PERIOD = 10f;
    public const float API_UPDATE_TOURNAMENT_LOBBY_PERIOD = 5f;
    public const int NETWORK_CONNECTION_AWAIT_TIME_S = 10;

    // Камера
    public const float CAMERA_SENSETIVITY_SETTINGS_PARAM_MIN_VALUE = 0.1f;
    public const float CAMERA_VERTICAL_SENSETIVITY_MULTIPLIER = 2f;
    public const float CAMERA_HORIZONTAL_SENSETIVITY_MULTIPLIER = 4f;
    public const float CAMERA_ZOOM_SENSITIVITY_MULTIPLIER = 10f;
    public const float CAMERA_SMOOTH_FACTOR_MULTIPLIER = 10f;
}
