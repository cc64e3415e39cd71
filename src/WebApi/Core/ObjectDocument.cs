/*
 * Describes the shape of a .NET type for API documentation as a tree of ObjProperties nodes, each
 * with a name, type label, description, length, required flag and children. GenerateObject(Type)
 * returns a type's child list, and GenerateObject(ObjProperties, Type) fills one node. The two
 * call each other through arrays, generics, collections and public classes until they reach a type
 * in the DefaultGenerators table, which becomes a sample leaf. Enums become an "Enum" sample or an
 * "integer" node, and dictionaries and key/value pairs yield no children. The per-instance
 * expandingTypes set stops self-referencing classes from recursing forever.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Serialization;
using Quantum.FrameWorkCore.Reflection;
using Quantum.FrameWorkCore.WebUI;
using Quantum.FrameWorkCore.WebUI.AttributeTool;
using System.ComponentModel.DataAnnotations;
using Quantum.FrameWorkCore;

namespace SCM.WebApi.Core
{
    public class ObjectDocument
    {
        /// <summary>
        /// Exact-type table from simple types to their documentation label. Types not listed, such
        /// as short?, float? or List&lt;long&gt;, fall through to the structural cases. The
        /// typeof(Enum) key matches only System.Enum itself, not concrete enums.
        /// </summary>
        private static readonly Dictionary<Type, string> DefaultGenerators = InitializeGenerators();

        private const int DefaultCollectionSize = 1;

        /// <summary>
        /// 初始化值
        /// </summary>
        /// <returns></returns>
        private static Dictionary<Type, string> InitializeGenerators()
        {
            return new Dictionary<Type, string>
            {
                { typeof(bool), "boolean" },
                { typeof(bool?), "boolean" },
                { typeof(byte), "byte" },
                { typeof(byte?), "byte" },
                { typeof(char), "char" },
                { typeof(DateTime), "datetime" },
                { typeof(DateTime?), "datetime" },
                { typeof(DateTimeOffset), "datetime" },
                { typeof(DBNull), "null" },
                { typeof(decimal), "number" },
                { typeof(decimal?), "number" },
                { typeof(double), "number" },
                { typeof(double?), "number" },
                { typeof(Guid), "guid" },
                { typeof(short), "number" },

                { typeof(int), "number" },
                { typeof(int?), "number" },
                { typeof(long), "number" },
                { typeof(long?), "number" },

                { typeof(object), "object" },
                { typeof(sbyte), "sbyte" },
                { typeof(float), "single" },
                { typeof(string[]), "string[]" },
                { typeof(List<int>), "number[]" },
                { typeof(List<int?>), "number[]" },
                { typeof(List<string>), "string[]" },
                { typeof(List<Decimal>), "number[]" },
                { typeof(List<Decimal?>), "number[]" },
                { typeof(List<Double?>), "number[]" },
                { typeof(List<Double>), "number[]" },
                { typeof(decimal[]), "number[]" },
                { typeof(double[]), "number[]" },
                { typeof(string), "string" },
                { typeof(TimeSpan), "timespan" },
                { typeof(ushort), "number" },
                { typeof(uint), "number" },
                { typeof(ulong), "number" },
                { typeof(Uri), "uri" },
                { typeof(Enum), "enum" },
            };
        }

        /// <summary>
        /// Exact key match only, so derived types of listed types are not recognised; a true result
        /// is the precondition for SampleObject.
        /// </summary>
        public bool CanGenerateObject(Type type)
        {
            if (DefaultGenerators.ContainsKey(type))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for a public or nested-public type that is not a table type, array, enum, generic,
        /// dictionary or one of the non-generic collection interfaces themselves, e.g. an OrderDto
        /// class. Any reflection exception makes it false.
        /// </summary>
        public bool IsCustomerType(Type type)
        {
            try
            {
                if (CanGenerateObject(type) == false &&
                    type.IsArray == false &&
                    type.IsEnum == false &&
                    type.IsGenericType == false &&
                    type != typeof(IDictionary) &&
                    type != typeof(IList) &&
                    type != typeof(IEnumerable) &&
                    type != typeof(ICollection) &&
                    typeof(IDictionary).IsAssignableFrom(type) == false
                    )
                {
                    if (type.IsPublic || type.IsNestedPublic)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                //直接错误， 则不是集合 
            }
            return false;
        }

        /// <summary>
        /// find System.Collections.IEnumerable type serialized in the sequence
        /// </summary>
        /// <param name="seqType"></param>
        /// <returns></returns>
        public Type FindIEnumerable(Type seqType)
        {
            // Strings are excluded so that they are not reported as IEnumerable<char>.
            if (seqType == null || seqType == typeof(string))
            {
                return null;
            }

            if (seqType.IsArray)
            {
                return typeof(IEnumerable<>).MakeGenericType(seqType.GetElementType());
            }

            // Generic arguments are tried first: List<int> gives IEnumerable<int>. For
            // Dictionary<string,int> neither argument fits, so the interface search below finds
            // IEnumerable<KeyValuePair<string,int>>.
            if (seqType.IsGenericType)
            {
                foreach (Type arg in seqType.GetGenericArguments())
                {
                    Type ienum = typeof(IEnumerable<>).MakeGenericType(arg);
                    if (ienum.IsAssignableFrom(seqType))
                    {
                        return ienum;
                    }
                }
            }

            Type[] ifaces = seqType.GetInterfaces();
            if (ifaces != null && ifaces.Length > 0)
            {
                foreach (Type iface in ifaces)
                {
                    Type ienum = FindIEnumerable(iface);
                    if (ienum != null)
                    {
                        return ienum;
                    }
                }
            }

            // Base types are searched last; reaching object means no IEnumerable<T> was found, and
            // null is returned.
            if (seqType.BaseType != null && seqType.BaseType != typeof(object))
            {
                return FindIEnumerable(seqType.BaseType);
            }

            return null;
        }
        public Dictionary<string, string> typeProperties = new Dictionary<string, string>();

        /// <summary>
        /// The indexer throws KeyNotFoundException for unlisted types, so every caller checks
        /// CanGenerateObject first. The result is one leaf flagged IsSample with the table label,
        /// e.g. int → "number".
        /// </summary>
        public List<ObjProperties> SampleObject(Type type)
        {
            return new List<ObjProperties>()
            {
                new ObjProperties()
                {
                    TypeName =DefaultGenerators[type],
                    IsSample=true
                }
            };
        }

        /// <summary>
        /// Fills the given node in place and returns it. Checks run in a different order than in
        /// GenerateObject(Type), with generics before enums. A table type becomes an "object" node
        /// with one sample child, e.g. int → "object" holding "number".
        /// </summary>
        public ObjProperties GenerateObject(ObjProperties objProperties, Type type)
        {
            if (CanGenerateObject(type))
            {
                objProperties.TypeName = "object";
                objProperties.Properties = SampleObject(type);
                return objProperties;
            }

            if (type.IsGenericType)
            {
                objProperties.TypeName = "object[]";
                var genericProperties = GenerateGenericType(type);
                // An "Enum" child means the generic wraps an enum, as with Nullable<MyEnum> or
                // List<MyEnum>, and the node is flattened to "integer" with no children. Every
                // other generic type keeps the "object[]" label, whatever its kind.
                if (genericProperties.Any(m => m.TypeName == "Enum"))
                {
                    objProperties.TypeName = "integer";
                    objProperties.Properties = new List<ObjProperties>();
                }
                else
                {
                    objProperties.Properties = genericProperties;
                }

                return objProperties;
            }

            if (type.IsEnum)
            {
                objProperties.TypeName = "integer";
                return objProperties;
            }

            if (type.IsArray)
            {
                objProperties.TypeName = "object[]";
                objProperties.Properties = GenerateArray(type);
                return objProperties;
            }

            if (type == typeof(IDictionary))
            {
                objProperties.TypeName = "object[]";
                objProperties.Properties = GenerateDictionary(type);
                return objProperties;
            }

            if (typeof(IDictionary).IsAssignableFrom(type))
            {
                objProperties.TypeName = "object[]";
                objProperties.Properties = GenerateDictionary(type);
                return objProperties;
            }

            if (type == typeof(IList) ||
                type == typeof(IEnumerable) ||
                type == typeof(ICollection))
            {
                objProperties.TypeName = "object[]";
                objProperties.Properties = GenerateCollection(type);
                return objProperties;
            }

            if (type == typeof(IQueryable))
            {
                objProperties.TypeName = "object[]";
                objProperties.Properties = GenerateQueryable(type);
                return objProperties;
            }

            // Public classes become "object" nodes listing their properties; a type reaching past
            // this check gets null back.
            if (type.IsPublic || type.IsNestedPublic)
            {
                objProperties.TypeName = "object";
                objProperties.Properties = GenerateComplexObject(type);
                return objProperties;
            }
            return null;
        }

        /// <summary>
        /// Returns the sample leaf itself when the child list starts with one, e.g. int, int[] or
        /// an enum. Otherwise it returns a fully built node, or null when the child list is empty,
        /// e.g. for a dictionary or a class with no writable public properties.
        /// </summary>
        public ObjProperties GenerateDocument(Type type)
        {
            List<ObjProperties> result = this.GenerateObject(type);
            if (result.Any())
            {
                return result.First().IsSample ? result.First() : this.GenerateObject(new ObjProperties(), type);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Table types are checked before the structural cases, so string[] and List&lt;int&gt;
        /// become one sample leaf instead of being expanded as collections. Any exception thrown
        /// while reflecting yields an empty list instead of propagating.
        /// </summary>
        public List<ObjProperties> GenerateObject(Type type)
        {
            try
            {
                if (CanGenerateObject(type))
                {
                    return SampleObject(type);
                }

                if (type.IsEnum)
                {
                    return GenerateEnum(type);
                }

                if (type.IsArray)
                {
                    return GenerateArray(type);
                }

                if (type.IsGenericType)
                {
                    return GenerateGenericType(type);
                }

                if (type == typeof(IDictionary))
                {
                    return GenerateDictionary(typeof(Hashtable));
                }

                if (typeof(IDictionary).IsAssignableFrom(type))
                {
                    return GenerateDictionary(type);
                }

                if (type == typeof(IList) ||
                    type == typeof(IEnumerable) ||
                    type == typeof(ICollection))
                {
                    // The non-generic collection interfaces are documented as ArrayList, whose
                    // element type is taken as object, giving one "object" sample.
                    return GenerateCollection(typeof(ArrayList));
                }

                // Other non-generic IList implementations also fall back to object elements,
                // because GenerateCollection reads a generic argument only when there is one.
                if (typeof(IList).IsAssignableFrom(type))
                {
                    return GenerateCollection(type);
                }

                if (type == typeof(IQueryable))
                {
                    return GenerateQueryable(type);
                }

                if (type.IsPublic || type.IsNestedPublic)
                {
                    return GenerateComplexObject(type);
                }
            }
            catch
            {
                //直接错误， 则不是集合 
                return new List<ObjProperties>();
            }
            return new List<ObjProperties>();
        }
        /// <summary>
        /// Enum members are not listed. The result is a single "Enum" sample, which the node-level
        /// GenerateObject turns into "integer".
        /// </summary>
        private List<ObjProperties> GenerateEnum(Type type)
        {
            List<ObjProperties> objpro = new List<ObjProperties>();
            objpro.Add(new ObjProperties()
            {
                TypeName = "Enum",
                IsSample = true
            });
            return objpro;
        }

        /// <summary>
        /// 支持Nullable接口
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private List<ObjProperties> GenerateGenericType(Type type)
        {
            // Resolution order: Nullable<T> unwraps to T, KeyValuePair gives no children, and
            // tuples give ItemN nodes. After that, the argument count decides between collection,
            // queryable, dictionary and plain generic class handling.
            Type genericTypeDefinition = type.GetGenericTypeDefinition();
            //支持Nullable接口
            if (genericTypeDefinition == typeof(Nullable<>))
            {
                return GenerateNullable(type);
            }
            if (genericTypeDefinition == typeof(KeyValuePair<,>))
            {
                return GenerateKeyValuePair(type);
            }
            if (IsTuple(genericTypeDefinition))
            {
                return GenerateTuple(type);
            }
            Type[] genericArguments = type.GetGenericArguments();
            if (genericArguments.Length == 1)
            {
                if (genericTypeDefinition == typeof(IList<>) ||
                    genericTypeDefinition == typeof(IEnumerable<>) ||
                    genericTypeDefinition == typeof(ICollection<>))
                {
                    // Interface sequences are documented through List<T>, so IEnumerable<Order>
                    // produces the property list of Order.
                    Type collectionType = typeof(List<>).MakeGenericType(genericArguments);
                    return GenerateCollection(collectionType);
                }
                if (genericTypeDefinition == typeof(IQueryable<>))
                {
                    return GenerateQueryable(type);
                }
                // Concrete one-argument collections such as HashSet<T> document their element
                // type. Other one-argument generics, such as ResponseModel<Order>, are expanded as
                // ordinary classes.
                if (typeof(ICollection<>).MakeGenericType(genericArguments[0]).IsAssignableFrom(type))
                {
                    return GenerateCollection(type);
                }
                return GenerateComplexObject(type);
            }
            if (genericArguments.Length == 2)
            {
                if (genericTypeDefinition == typeof(IDictionary<,>))
                {
                    Type dictionaryType = typeof(Dictionary<,>).MakeGenericType(genericArguments);
                    return GenerateDictionary(dictionaryType);
                }
                // 否则是IDictionary,KeyValuePair
                if (typeof(IDictionary<,>).MakeGenericType(genericArguments[0], genericArguments[1]).IsAssignableFrom(type))
                {
                    return GenerateDictionary(type);
                }
            }
            if (type.IsPublic || type.IsNestedPublic)
            {
                return GenerateComplexObject(type);
            }
            return new List<ObjProperties>();
        }

        private List<ObjProperties> GenerateTuple(Type type)
        {
            List<ObjProperties> properties = new List<ObjProperties>();
            Type[] genericArgs = type.GetGenericArguments();
            int i = 0;
            foreach (var arg in genericArgs)
            {
                // Names follow the tuple's own properties: Tuple<int,string> gives Item1 and
                // Item2, each an "object" node with a "number" or "string" sample child. The
                // eighth argument of an eight-argument Tuple becomes a single Item8 node.
                properties.Add(GenerateObject(new ObjProperties { Name = "Item" + (++i) }, arg));
            }
            return properties;
        }

        private bool IsTuple(Type genericTypeDefinition)
        {
            return genericTypeDefinition == typeof(Tuple<>) ||
                genericTypeDefinition == typeof(Tuple<,>) ||
                genericTypeDefinition == typeof(Tuple<,,>) ||
                genericTypeDefinition == typeof(Tuple<,,,>) ||
                genericTypeDefinition == typeof(Tuple<,,,,>) ||
                genericTypeDefinition == typeof(Tuple<,,,,,>) ||
                genericTypeDefinition == typeof(Tuple<,,,,,,>) ||
                genericTypeDefinition == typeof(Tuple<,,,,,,,>);
        }

        private List<ObjProperties> GenerateKeyValuePair(Type keyValuePairType)
        {
            return new List<ObjProperties>();
        }

        private List<ObjProperties> GenerateArray(Type arrayType)
        {
            // Arrays listed in the table (string[], decimal[], double[]) become a single sample
            // such as "string[]". Other arrays are described by their element type, so int[] gives
            // the same "number" sample as int.
            if (CanGenerateObject(arrayType))
            {
                return SampleObject(arrayType);
            }
            Type type = arrayType.GetElementType();

            return GenerateObject(type);


        }

        private List<ObjProperties> GenerateDictionary(Type dictionaryType)
        {
            return new List<ObjProperties>();
        }


        private List<ObjProperties> GenerateQueryable(Type queryableType)
        {
            // IQueryable<T> is documented like List<T>. The non-generic IQueryable falls back to
            // object[] and so to an "object" sample.
            if (queryableType.IsGenericType)
            {
                Type modelType = typeof(List<>).MakeGenericType(queryableType.GetGenericArguments());
                return GenerateCollection(modelType);
            }

            return GenerateArray(typeof(object[]));
        }

        private List<ObjProperties> GenerateCollection(Type collectionType)
        {
            // The first generic argument is taken as the element type; non-generic collections use
            // object.
            Type type = collectionType.IsGenericType ? collectionType.GetGenericArguments()[0] : typeof(object);

            return GenerateObject(type);
        }

        private List<ObjProperties> GenerateNullable(Type nullableType)
        {
            Type type = nullableType.GetGenericArguments()[0];
            return GenerateObject(type);
        }

        /// <summary>
        /// 正在展开的类型（自引用或循环引用的类型不再展开）
        /// </summary>
        private readonly HashSet<Type> expandingTypes = new HashSet<Type>();

        private List<ObjProperties> GenerateComplexObject(Type type)
        {
            List<ObjProperties> properties = new List<ObjProperties>();
            // Add returns false when the type is already being expanded higher up this call chain.
            // For example, in a class Node with a Node Parent property, Parent becomes an "object"
            // node with no children. The type is removed again at the end, so sibling properties
            // of the same type still expand fully.
            if (expandingTypes.Add(type) == false)
            {
                return properties;
            }
            PropertyInfo[] propertyInfo = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo property in propertyInfo)
            {
                // A failure on one property drops only that property; the rest are still
                // documented.
                try
                {
                    // Only writable properties are documented, so get-only properties are left
                    // out. JsonIgnore skips a property, and JsonPropertyName replaces its
                    // documented name.
                    if (property.CanWrite)
                    {
                        if (ReflectionTool.GetCustomAttributeEx<JsonIgnoreAttribute>(property) != null)
                            continue;
                        var attObj = ReflectionTool.GetCustomAttributeEx<JsonPropertyNameAttribute>(property);
                        string name = property.Name;
                        if (attObj != null)
                        {
                            name = attObj.Name;
                        }

                        // The XML comment text is passed through R() only when it equals the
                        // property name.
                        string describe = property.GetXmlCommentDescribe();
                        if (describe == property.Name)
                        {
                            describe = describe.R();
                        }

                        var rattr = ReflectionTool.GetCustomAttributeEx<RequiredAttribute>(property);
                        bool rrequired = rattr != null;
                        int len = AttrTool.GetStringLengthFromAttribute(null, property, type);
                        // Table types become leaves labelled straight from the table. Anything
                        // else becomes a nested node filled by GenerateObject(ObjProperties,
                        // Type), which can recurse back into this method.
                        if (CanGenerateObject(property.PropertyType))
                        {
                            properties.Add(new ObjProperties()
                            {
                                Name = name,
                                TypeName = DefaultGenerators[property.PropertyType],
                                Description = describe,
                                Length = len,
                                Rrequired = rrequired
                            });
                        }
                        else
                        {
                            ObjProperties obj = new ObjProperties()
                            {
                                Name = name,
                                Description = describe,
                                Length = len,
                                Rrequired = rrequired
                            };
                            GenerateObject(obj, property.PropertyType);
                            properties.Add(obj);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            expandingTypes.Remove(type);
            return properties;
        }

        public static string GetDescription(Type type, PropertyInfo property)
        {
            List<string> result = new List<string>();

            string propertyDescrip = property.PropertyType.Name;

            return string.Join(",", result.ToArray());
        }
    }
}
