/*
 * Lazily builds a single settings store the first time Instance or Fields is read. The constructor
 * generates the Settings object, checks the saved PlayerPrefs data, and loads it. It falls back to
 * defaults when the data is judged corrupt or loading fails. Failures reported by the Try methods
 * are logged, and construction continues.
 */
using Misc.Settings;

/// <summary>
/// Класс-одиночка для хранения данных конфигурации
/// </summary>
public class SettingsProvider
{
    public static SettingsProvider Instance => _instance ?? (_instance = new SettingsProvider());
    
    public static Settings Fields => Instance._settingsInstance;

    public SettingsProvider()
    {
        SettingsObjectGenerator generator = new SettingsObjectGenerator();
        // Construction goes on after a failed generation; only an error is logged.
        if (!generator.TryGenerate(out _settingsInstance, out SettingsObjectContext objectContext))
        {
            Classes.ValravioLogger.LogError(0, "Возникла проблема при инициализации настроек приложения");
        }
        
        _dataProvider = new SettingsDataProvider(objectContext);
        if (!_dataProvider.TryCheckPlayerPrefsDataOnCorrupt(out bool correct))
        {
            Classes.ValravioLogger.LogError(0, "Возникла проблема при проверке файла настроек приложения");
        }
        // Only data judged correct is loaded; anything else is replaced by defaults.
        if (correct)
        {
            if (!_dataProvider.TryLoadFromPlayerPrefs())
            {
                Classes.ValravioLogger.LogError(0, "Возникла проблема при считывании файла настроек");
                ResetToDefaults();
            }
        }
        else
        {
            ResetToDefaults();
        }
    }

    public void Save()
    {
        if (!_dataProvider.TrySaveToUserPrefs())
        {
            Classes.ValravioLogger.LogError(0, "Возникла проблема при сохранении настроек в файл");
        }
    }

    public void Load()
    {
        if (!_dataProvider.TryLoadFromPlayerPrefs())
        {
            Classes.ValravioLogger.LogError(0, "Возникла проблема при считывании настроек из файла");
        }
    }

    public void ResetToDefaults()
    {
        // Defaults are written back to storage at once; because of the short-circuit, the save is
        // skipped when loading defaults fails.
        if (!_dataProvider.TryLoadDefaultValues() || !_dataProvider.TrySaveToUserPrefs())
        {
            Classes.ValravioLogger.LogError(0, "Возникла проблема при сбросе настроек приложения");
        }
    }

    private static SettingsProvider _instance;
    private Settings _settingsInstance;
    private SettingsDataProvider _dataProvider;
}
