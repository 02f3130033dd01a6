/*
 * Moves the values of the Field<T> leaves listed in a SettingsObjectContext between those objects
 * and PlayerPrefs, using each leaf's path string as the key. Each leaf is reached by reflection on
 * its public Value field, and its value is stored as a string: FieldsSerializeUtility handles
 * Color and Resolution, and a TypeDescriptor converter handles the rest. Each Try method catches
 * any exception, logs it and returns false, so a failure part way through can leave earlier fields
 * already changed. The context must come from the same generator run that built the settings
 * object, because the leaf instances themselves are the dictionary keys.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Classes;
using UnityEngine;

namespace Misc.Settings
{
    public class SettingsDataProvider
    {
        private SettingsObjectContext _context;

        public SettingsDataProvider(SettingsObjectContext context)
        {
            _context = context;
        }

        public bool TryLoadFromPlayerPrefs()
        {
            try
            {
                foreach (var field in _context.ListOfFields)
                {
                    // A missing key yields an empty string, so callers can run
                    // TryCheckPlayerPrefsDataOnCorrupt before loading.
                    var stringValue = PlayerPrefs.GetString(_context.Accesses[field]);
                    var fieldMember = field.GetType().GetField("Value");
                    if (!FieldsSerializeUtility.TryDeserialize(stringValue, fieldMember.FieldType, out var needValue))
                    {
                        // Types other than Color and Resolution go through the standard converter
                        // for the Value field's type, so '0.5' becomes a float.
                        needValue = TypeDescriptor.GetConverter(fieldMember.FieldType).ConvertFromString(stringValue);
                    }
                    fieldMember.SetValue(field, needValue);
                }

                return true;
            }
            catch(Exception e)
            {
                ValravioLogger.LogError(0, $"При попытке загрузки настроек из памяти произошла ошибка! Текст ошибки: {e.Message}");
            }

            return false;
        }

        public bool TrySaveToUserPrefs()
        {
            try
            {
                foreach (var field in _context.ListOfFields)
                {
                    var access = _context.Accesses[field];

                    var value = field.GetType().GetField("Value").GetValue(field);
                    if (!FieldsSerializeUtility.TrySerialize(value, out var needToSave))
                    {
                        // Uses the string type's converter, which turns the value into text
                        // through its ToString.
                        needToSave = TypeDescriptor.GetConverter(typeof(string)).ConvertToString(value);
                    }
                    PlayerPrefs.SetString(access, needToSave);
                }

                // PlayerPrefs is flushed only after every key is set, so an exception on an
                // earlier key skips the flush.
                PlayerPrefs.Save();
                return true;
            }
            catch (Exception e)
            {
                ValravioLogger.LogError(0, $"При попытке сохранения настроек в память произошла ошибка! Текст ошибки: {e.Message}");
            }

            return false;
        }

        public bool TryLoadDefaultValues()
        {
            try
            {
                foreach (var field in _context.ListOfFields)
                {
                    // Defaults are boxed values from the attributes or the generated default(T).
                    // SetValue throws if a default's type does not match the Value field.
                    var needValue = _context.DefaultValues[field];
                    field.GetType().GetField("Value").SetValue(field, needValue);
                }
                return true;
            }
            catch (Exception e)
            {
                ValravioLogger.LogError(0, $"При попытке загрузки значений по умолчанию в настройки  произошла ошибка! Текст ошибки: {e.Message}");
            }

            return false;
        }

        /// <summary>
        /// The out value reports whether every key is present, and the return value reports whether
        /// the check itself ran. One missing key gives true with checkResult false.
        /// </summary>
        public bool TryCheckPlayerPrefsDataOnCorrupt(out bool checkResult)
        {
            try
            {
                foreach (var field in _context.ListOfFields)
                {
                    var access = _context.Accesses[field];
                    if (!PlayerPrefs.HasKey(access))
                    {
                        checkResult = false;
                        return true;
                    }
                }

                checkResult = true;
                return true;
            }
            catch (Exception exc)
            {
                ValravioLogger.LogError(0, $"При проверке наличия сохраненных настроек произошла ошибка! Текст ошибки: {exc.Message}");
            }

            checkResult = false;
            return false;
        }
    }
}
