#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#endregion

namespace LordaLia.WebOffice.Dom.Utils
{
    /// <summary>
    ///     Набор методов для помощи при работе с Reflection на уровне .NET свойств (получение имен свойств, типов).
    /// </summary>
    /// <remarks>Класс не имеет внутреннего состояния, все методы в нем статические.</remarks>
    public static class ReflectionHelper
    {
        #region Static members

        /// <summary>
        ///     Возвращает <see cref="PropertyInfo" /> для указанных типа и пути к свойству.
        /// </summary>
        /// <param name="rootType">Тип объекта, являющегося корнем пути.</param>
        /// <param name="memberPath">Путь к свойству, для которого требуется получить информацию.</param>
        /// <returns><see cref="PropertyInfo" /> для заданого свойства.</returns>
        /// <remarks>Путь к свойству имеет вид: "property1.property2.property3" и т.п.</remarks>
        /// <exception cref="System.ArgumentNullException">
        ///     Один из параметров <paramref name="rootType" /> или <paramref name="memberPath" />
        ///     равен <see langword="null" />.
        /// </exception>
        /// <exception cref="System.ArgumentException">Полученный <paramref name="memberPath" /> является пустым.</exception>
        /// <exception cref="System.Reflection.AmbiguousMatchException">
        ///     Подсвойством встречается перегруженное имя свойства.
        /// </exception>
        public static PropertyInfo GetPropertyInfo(Type rootType, string memberPath)
        {
            // Without an instance, each segment is resolved from the declared PropertyType of the
            // previous one.
            return GetPropertyInfo(rootType, memberPath, null);
        }

        /// <summary>
        ///     Возвращает <see cref="PropertyInfo" /> для для указанных типа и пути к свойству с учетом конкретного экземпляра
        ///     свойства.
        /// </summary>
        /// <param name="rootType">Тип объекта, являющегося корнем пути.</param>
        /// <param name="memberPath">Путь к свойству, для которого требуется получить информацию.</param>
        /// <param name="rootInstance">Экземпляр объекта, являющегося корнем пути.</param>
        /// <returns><see cref="PropertyInfo" /> для заданого свойства.</returns>
        /// <remarks>Путь к свойству имеет вид: "property1.property2.property3" и т.п.</remarks>
        /// <exception cref="System.ArgumentNullException">
        ///     Параметр <paramref name="memberPath" /> равен <see langword="null" />.
        /// </exception>
        /// <exception cref="System.ArgumentException">Полученный <paramref name="memberPath" /> является пустым.</exception>
        /// <exception cref="System.Reflection.AmbiguousMatchException">
        ///     Подсвойством встречается перегруженное имя свойства.
        /// </exception>
        public static PropertyInfo GetPropertyInfo(Type rootType, string memberPath, object rootInstance)
        {
            if (rootType == null)
            {
                throw new ArgumentNullException("rootType");
            }

            if (memberPath == null)
            {
                throw new ArgumentNullException("memberPath");
            }

            // Only the whole path is trimmed. A segment with inner spaces, as in "A. B", is not
            // found, and the result is null.
            string trimString = memberPath.Trim();
            if (trimString == "")
            {
                throw new ArgumentException("Expected non-empty memberPath", "memberPath");
            }

            PropertyInfo lResult = null;
            Type lCurrentType = rootType;
            object lCurrentInstance = rootInstance;

            // Example: typeof(ConsignmentDocumentData) with "Content.BlankInfo.Code" resolves
            // Content, then BlankInfo on Consignment, then Code on BlankInfo, and returns the Code
            // property. An empty segment, as in "A..B", matches nothing.
            foreach (string each in trimString.Split('.'))
            {
                lResult = GetPropertyInternal(lResult, lCurrentType, lCurrentInstance, each);
                // A missing segment ends the walk with a null result, not an exception.
                if (lResult == null)
                {
                    break;
                }

                // Complex property of NULL instances
                // Will be null if previous value in instance path is null  
                if (lCurrentInstance != null)
                {
                    // Once an intermediate value is null, the instance stays null for the
                    // remaining segments.
                    lCurrentInstance = lResult.GetValue(lCurrentInstance, null);
                }

                // The next segment is looked up on the declared type, not on the runtime type of
                // the value.
                lCurrentType = lResult.PropertyType;
            }

            return lResult;
        }

        private static PropertyInfo GetPropertyInternal(
            PropertyInfo parentProperty, Type currentType, object parentObject, string subpropertyName)
        {
            bool lCascadedReflectionsOn = false;

            // Type.GetProperty(string) sees public properties only. It throws
            // AmbiguousMatchException when a name matches more than one property, such as a
            // property hidden with new.
            parentProperty = currentType.GetProperty(subpropertyName);

            if (parentProperty == null && parentObject != null
                && lCascadedReflectionsOn)
            {
                // Cascaded reflection links
                // This means that nested property (say, CenterCenter) is declared on base class (say, Center)
                // But it still can be successfully accessed from an instance of derived class (say, ResourceCostModel, being derived form IdValueModal, having "Center" property hiding base "Center" property)
                // For some reason GetProperty returns null if you try to get such property (from parent class using instance of a derived class)
                //  so further more tricky steps are required

                PropertyInfo pi = parentObject.GetType().GetProperty(subpropertyName);
                parentProperty = pi;
            }

            return parentProperty;
        }

        /// <summary>
        ///     Получает значение свойства, указанного путем <paramref name="memberPath" /> для заданного объекта
        ///     <paramref name="rootObject" />.
        /// </summary>
        /// <param name="rootType">Тип объекта, являющегося корнем пути.</param>
        /// <param name="rootObject">Объект, начиная с которого работает путь.</param>
        /// <param name="memberPath">Путь к свойству, от <paramref name="rootObject" />, от которого нужно выполнять поиск.</param>
        /// <returns>Значение указанного свойства либо <see langword="null" />, если оно не пропределено в объекте.</returns>
        public static object GetValue(Type rootType, object rootObject, string memberPath)
        {
            // Unlike GetPropertyInfo, a blank path here returns rootObject itself instead of
            // throwing.
            if (rootObject == null)
            {
                throw new ArgumentNullException("rootObject");
            }

            if (memberPath == null)
            {
                throw new ArgumentNullException("memberPath");
            }

            object result;
            if (memberPath.Trim() == "")
            {
                return rootObject;
            }

            // The container walk throws ArgumentException for a missing intermediate segment. A
            // null intermediate value makes the container null.
            object containerObject = GetPropertyContaner(rootType, rootObject, memberPath);

            PropertyInfo memberInfo = GetPropertyInfo(rootType, memberPath, rootObject);
            // Example: "Content.BlankInfo.Code" with Content.BlankInfo null gives a null
            // container, so the result is null.
            if (containerObject != null && memberInfo != null)
            {
                result = memberInfo.GetValue(containerObject, null);
            }
            else
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        ///     Устанавливает значение свойства указанного путем <paramref name="memberPath" /> для заданного объекта
        ///     <paramref name="rootObject" />.
        /// </summary>
        /// <param name="rootType">Тип объекта, являющегося корнем пути.</param>
        /// <param name="rootObject">Объект, начиная с которого работает путь.</param>
        /// <param name="memberPath">
        ///     Путь к свойству, от <paramref name="rootObject" />, от которого нужно выполнять поиск,
        ///     для которого следует установить значение.
        /// </param>
        /// <param name="value">Значение, которое нужно присвоить указанному свойству.</param>
        public static void SetValue(Type rootType, object rootObject, string memberPath, object value)
        {
            // Unlike GetValue, a blank path is rejected here.
            if (rootObject == null)
            {
                throw new ArgumentNullException("rootObject");
            }

            if (memberPath == null)
            {
                throw new ArgumentNullException("memberPath");
            }

            if (memberPath.Trim() == "")
            {
                throw new ArgumentException("Expected non-empty memberPath", "memberPath");
            }

            object containerObj = GetPropertyContaner(rootType, rootObject, memberPath, true);
            // Resolved without an instance, from declared property types along the path.
            PropertyInfo propInfo = GetPropertyInfo(rootType, memberPath);

            // A null intermediate value raises InvalidOperationException. Every object up to the
            // last segment must already exist.
            if (containerObj != null)
            {
                if (propInfo.GetSetMethod() == null)
                {
                    throw new ApplicationException(
                        string.Format(
                            "RecursivePropertyAccessException: Unable to set to property \"{0}\" without setter.",
                            memberPath));
                }

                // The value must be assignable to the property type, or reflection throws
                // ArgumentException.
                propInfo.SetValue(containerObj, value, null);
            }
            else
            {
                throw new InvalidOperationException(
                    string.Format(
                        "Property with path '{0}' doesn't exist for specified instance {1}", memberPath, rootObject));
            }
        }

        /// <summary>
        ///     Возвращает объект, свойство которого может задавать  <paramref name="memberPath" /> с учетом
        ///     того, что <paramref name="memberPath" />
        ///     может быть сложным свойством.
        /// </summary>
        /// <param name="rootType">Тип объекта, являющегося корнем пути.</param>
        /// <param name="rootObject">Экземпляр объекта, являющегося корнем пути.</param>
        /// <param name="memberPath">Путь к свойству, для которого ищется контейнер.</param>
        /// <returns>Объект, который может включать в себя свойство, указанное в <paramref name="memberPath" />.</returns>
        public static object GetPropertyContaner(Type rootType, object rootObject, string memberPath)
        {
            return GetPropertyContaner(rootType, rootObject, memberPath, false);
        }

        /// <summary>
        ///     Возвращает объект, свойство которого может задавать  <paramref name="memberPath" /> с учетом
        ///     того, что <paramref name="memberPath" />
        ///     может быть сложным свойством.
        /// </summary>
        /// <param name="rootType">Тип объекта, являющегося корнем пути.</param>
        /// <param name="rootObject">Экземпляр объекта, являющегося корнем пути.</param>
        /// <param name="memberPath">Путь к свойству, для которого ищется контейнер.</param>
        /// <param name="autoCreate">
        ///     <see langword="True" /> если результирующий контейнер будет автоматически создан при его
        ///     отсутствии, <see langword="false" />  - в противном одслучае.
        /// </param>
        /// <returns>Объект, который может включать в себя свойство, указанное в <paramref name="memberPath" />.</returns>
        public static object GetPropertyContaner(Type rootType, object rootObject, string memberPath, bool autoCreate)
        {
            // rootObject must be non-null. The walk starts from its runtime type, then follows
            // declared property types. For "A.B.C" it returns the value of root.A.B.
            object resultObject;

            resultObject = rootObject;
            // resultObject - объект, содержащий memberPath

            Type currentType = rootObject.GetType();

            // Setting up sub-member structure
            string[] memberPathParts = memberPath.Trim().Split('.');
            // The last segment is dropped, since the container is wanted, not the property. A
            // single-segment path leaves nothing to walk, so rootObject is returned.
            Array.Resize(ref memberPathParts, memberPathParts.Length - 1);

            PropertyInfo propertyInfo = null;

            foreach (string nextPropertyName in memberPathParts)
            {
                if (propertyInfo == null)
                {
                    propertyInfo = currentType.GetProperty(nextPropertyName);
                }
                else
                {
                    propertyInfo = GetPropertyInternal(propertyInfo, currentType, resultObject, nextPropertyName);
                }

                // A missing intermediate segment throws, naming the segment, the path and the type
                // searched.
                if (propertyInfo == null)
                {
                    throw new ArgumentException(
                        string.Format(
                            "Subproperty '{0}' of memberPath '{1}' not found in type '{2}'", nextPropertyName, memberPath,
                            currentType));
                }

                currentType = propertyInfo.PropertyType;

                resultObject = propertyInfo.GetValue(resultObject, null);

                // Stops at the first null value and returns null.
                if (resultObject == null)
                {
                    break;
                }
            }

            return resultObject;
        }

        /// <summary>
        ///     Определяет тип свойства, указанного путем <paramref name="memberPath" /> для экземпляров <paramref name="rootType" />.
        /// </summary>
        /// <param name="rootType">Тип объекта, являющегося корнем пути.</param>
        /// <param name="memberPath">Путь к свойству, для которого следует определить тип.</param>
        /// <returns>
        ///     Тип заданного свойства либо <see langword="null" />, если оно не существует (либо
        ///     поиск производился неверно).
        /// </returns>
        /// <remarks>Путь является строкой вида "property1.property2.property3"</remarks>
        /// <example>
        ///     <para><c>
        ///     ReflectionHelper.GetPropertyType(typeof(Point), "X")
        ///     </c></para>
        ///     <para>Функция вернет <see langword="double" />, определяющий внутренний тип свойства типа <see cref="Point" />.</para>
        /// </example>
        public static Type GetPropertyType(Type rootType, string memberPath)
        {
            // Returns null when any segment is missing. A null or blank path still throws, through
            // GetPropertyInfo.
            Type result;

            PropertyInfo property = GetPropertyInfo(rootType, memberPath);
            if (property != null)
            {
                result = property.PropertyType;
            }
            else
            {
                result = null;
            }

            return result;
        }

        #endregion

        #region Extra. Might be usful for common type manipulations, but not needed for Dom2

        public static bool IsMatchingGeneric(Type generic, Type concrete)
        {
            // generic must be an open definition, such as typeof(IEnumerable<>). For example,
            // typeof(List<>) matches typeof(List<int>).
            return concrete.IsGenericType && generic.IsGenericTypeDefinition && concrete.GetGenericTypeDefinition() == generic;
        }

        public static Type[] GetMatchingInterfaces(Type interfaceTypePattern, Type type)
        {
            // GetInterfaces on an interface does not include the interface itself, so a matching
            // interface type is checked directly first.
            return
                type.IsInterface && IsMatchingGeneric(interfaceTypePattern, type) ? new[] { type } :
                Array.FindAll(type.GetInterfaces(), (Type interface_) => (IsMatchingGeneric(interfaceTypePattern, interface_)));
        }

        /// <summary>
        /// Returns null for types that are not IEnumerable. Arrays give their element type.
        /// </summary>
        public static Type GetItemType(Type enumerableType)
        {
            if (!typeof(IEnumerable).IsAssignableFrom(enumerableType))
            {
                return null;
            }

            if (enumerableType.IsArray)
            {
                return enumerableType.GetElementType();
            }

            // Type arguments of all IEnumerable<T> implementations must agree. A later object
            // argument is ignored; any other differing argument makes the result null.
            Type[] matchingInterfaces = GetMatchingInterfaces(typeof(IEnumerable<>), enumerableType);

            Type itemType;
            if (matchingInterfaces.Length > 0)
            {
                itemType = null;
                foreach (Type matchingInterface in matchingInterfaces)
                {
                    Type currentItemType = matchingInterface.GetGenericArguments() [0];
                    if (itemType == null)
                    {
                        itemType = currentItemType;
                    }
                    else if (!ReferenceEquals(itemType, currentItemType) && !ReferenceEquals(typeof(object), currentItemType))
                    {
                        itemType = null;
                        break;
                    }
                }
            }
            else
            {
                // Without IEnumerable<T>, the public "Item" indexer types decide. With no indexer,
                // the result is object; for example, ArrayList's indexer gives object.
                PropertyInfo[] indexers = enumerableType.GetProperties();

                itemType = null;
                foreach (PropertyInfo indexer in indexers)
                {
                    if (indexer.Name != "Item")
                    {
                        continue;
                    }

                    Type currentItemType = indexer.PropertyType;
                    if (itemType == null)
                    {
                        itemType = currentItemType;
                    }
                    else if (!ReferenceEquals(itemType, currentItemType) && !ReferenceEquals(typeof(object), currentItemType))
                    {
                        itemType = null;
                        break;
                    }
                }

                if (itemType == null)
                {
                    itemType = typeof(object);
                }
            }

            // An open generic parameter, as in GetItemType(typeof(List<>)), is reported as object.
            if (itemType != null && itemType.IsGenericParameter)
            {
                itemType = typeof(object);
            }

            return itemType;
        }

        /// <summary>
        /// Returns the type arguments of the first match, or null when nothing matches.
        /// </summary>
        public static Type[] MatchGeneric(Type genericType, Type concreteType)
        {
            Type[] arguments = null;
            if (genericType.IsInterface)
            {
                Type[] concreteInterfaces = concreteType.GetInterfaces();
                // Interfaces are searched in the reverse of the order GetInterfaces returns.
                Array.Reverse(concreteInterfaces);
                foreach (Type interface_ in concreteInterfaces)
                {
                    if (interface_.IsGenericType && interface_.GetGenericTypeDefinition() == genericType)
                    {
                        arguments = interface_.GetGenericArguments();
                        break;
                    }
                }
            }
            else
            {
                // Walks from concreteType up the base chain, so the nearest match wins. For
                // example, a class deriving from List<int> gives [int] for typeof(List<>).
                for (Type type = concreteType; type != null; type = type.BaseType)
                {
                    if (type.IsGenericType)
                    {
                        if (type.GetGenericTypeDefinition() == genericType)
                        {
                            arguments = type.GetGenericArguments();
                            break;
                        }
                    }
                }
            }

            return arguments;
        }

        #endregion
    }
}
