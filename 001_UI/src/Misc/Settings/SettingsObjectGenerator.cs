/*
 * Builds a settings object by reflection from a class marked with SettingsRoot. It creates each
 * group and Field<T> leaf depth first, and for each leaf records a key path (field names joined by
 * colons under ROOT) and a default value. These records become a SettingsObjectContext, which
 * SettingsDataProvider uses to load, save or reset the values. The collections are handed to the
 * context by reference, so a second TryGenerate call on the same instance would add to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Classes;
using UnityEngine;

namespace Misc.Settings
{
    /// <summary>
    /// Класс, генерирующий объект настроек на основе атрибутов в целевой системе.
    /// </summary>
    public class SettingsObjectGenerator
    {
        private Dictionary<object, string> _accessStringFromField;
        private Dictionary<object, object> _defaultValueFromField;
        private List<object> _allFields;
        public SettingsObjectGenerator()
        {
            _accessStringFromField = new Dictionary<object, string>();
            _defaultValueFromField = new Dictionary<object, object>();
            _allFields = new List<object>();
        }

        /// <summary>
        /// On any failure this logs and returns false, with instance left at its default and
        /// context left null. An unsupported field anywhere in the tree fails the whole call.
        /// </summary>
        public bool TryGenerate<T>(out T instance, out SettingsObjectContext context)
        {
            instance = default;
            context = null;
            try
            {
                var rootType = typeof(T);

                // Only the root needs SettingsRoot; nested groups are recognised by SettingsGroup
                // instead.
                if(rootType.GetCustomAttribute<SettingsRootAttribute>() is null)
                    throw new IncorrectRootGroupException();
                instance = (T)GenerateData(rootType);
                context = new SettingsObjectContext
                {
                    ListOfFields = _allFields,
                    Accesses = _accessStringFromField,
                    DefaultValues = _defaultValueFromField
                };
                return true;
            }
            catch (Exception e)
            {
                ValravioLogger.LogError(0, $"При генерации объекта настроек возникло исключение {e}. Сообщение: {e.Message}"); 
            }

            return false;
        }

        private object GenerateData(Type rootType)
        {
            string rootAccess = "ROOT";
            
            return CreateGroupInstance(rootType, rootAccess);
        }
        
        private object CreateGroupInstance(Type type, string prevAccessPart)
        {
            // Needs a public parameterless constructor. Fields without SettingsField are left as
            // the constructor set them.
            var group = Activator.CreateInstance(type);

            var groupFields = type
                .GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(f =>f.GetCustomAttribute<SettingsFieldAttribute>() != null);

            foreach (var field in groupFields)
            {
                // Builds keys such as ROOT:Game:Highlight:Move:IsEnabled from the chain of field
                // names.
                var fieldAccess = prevAccessPart + ":" + field.Name;
                var fieldClass = field.FieldType;
                // Each marked field must be a class that is either a group or a Field<T>. A value
                // type or any other class throws UnsupportedFieldTypeException and aborts
                // generation.
                if (fieldClass.IsClass)
                {
                    if (fieldClass.GetCustomAttribute<SettingsGroupAttribute>() != null)
                    {
                        var groupInstance = CreateGroupInstance(field.FieldType, fieldAccess);
                        field.SetValue(group, groupInstance);
                        
                    }
                    else if(IsFieldType(fieldClass))
                    {
                        // The new Field<T> instance is itself the key for its default and its
                        // path.
                        var fieldInstance = CreateFieldInstance(fieldClass, group);
                        field.SetValue(group, fieldInstance);
                        _allFields.Add(fieldInstance);
                        var defaultValue = field.GetCustomAttribute<SettingsFieldAttribute>().DefaultValue;
                        // A null default from the parameterless attribute is replaced by
                        // default(T) of the Value type, such as false for Field<bool>.
                        defaultValue ??= CreateDefaultArgumentValue(fieldClass);
                        _defaultValueFromField[fieldInstance] = defaultValue;
                        _accessStringFromField[fieldInstance] = fieldAccess;
                    }
                    else
                    {
                        throw new UnsupportedFieldTypeException("Поле не являлось объектом Field<>!");
                    }
                }
                else
                {
                    throw new UnsupportedFieldTypeException("Поле не являлось объектом Field<>!");
                }
            }
            return group;
            
        }

        private object CreateDefaultArgumentValue(Type fieldType)
        {
            var valueType = fieldType.GetField("Value").FieldType;
            // Invokes GetDefaultGeneric through reflection to get default(T) for a type known only
            // at run time. This is a boxed zero value for value types and null for reference
            // types.
            return GetType().GetMethod("GetDefaultGeneric", BindingFlags.NonPublic|BindingFlags.Instance).MakeGenericMethod(valueType).Invoke(this, null);
        }
        private T GetDefaultGeneric<T>()
        {
            return default(T);
        }
        private bool IsFieldType(Type type)
        {
            var genericType = typeof(Field<>);
            // Compares only namespace and name. Any closed Field<T> matches because its Name is
            // 'Field`1', the same as the open type.
            return type.Namespace == genericType.Namespace && type.Name == genericType.Name;
        }

        private object CreateFieldInstance(Type fieldType, object classInstance)
        {
            var valueField = fieldType.GetField("Value");
            if (valueField == null) throw new UnsupportedFieldTypeException();
            var valueType = valueField.FieldType;
            return Activator.CreateInstance(typeof(Field<>).MakeGenericType(valueType));
        }
        
        /// <summary>
        /// Обозначает исключение в случае, если корневой класс не является классом-группой
        /// </summary>
        public class IncorrectRootGroupException : Exception
        {
            
        }
        
        /// <summary>
        /// Обозначает исключение в случае, если поле не принадлежит поддерживаемым типам
        /// </summary>
        public class UnsupportedFieldTypeException : Exception
        {
            public UnsupportedFieldTypeException () {}

            public UnsupportedFieldTypeException(string message) : base(message)
            {
            }
        }
    }
}
