/*
 * Looks up types and members by name in the assembly loaded as "Assembly-CSharp-Editor", and
 * filters an object's fields down to ones shaped like inspector-serializable data. The assembly is
 * loaded once and cached, and GetMethod, GetProperty, GetField and InvokeStaticMethod all resolve
 * the class name through it. GetAllValidFields walks the instance and static fields of the
 * object's runtime type and keeps those that IsValid accepts. IsValid checks attributes and access
 * first, then asks IsSerializable about the field type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace EditorOnly
{
    /// <summary>
    /// 反射的工具类，可以带来如下好处：
    /// 1. 方便调用unity内部方法，实现unity暂未开放给开发者的功能需求；
    /// 2. 避免代码改动，在unity未来可能的升级导致方法变动后，减少代码修改量。
    /// </summary>
    public static class JDReflectionUtility
    {
        /// <summary>
        /// Cached assembly, null until AssemblyCSharp is first read; after that every lookup reuses
        /// the same instance.
        /// </summary>
        private static Assembly _asm;

        public static Assembly AssemblyCSharp
        {
            get
            {
                // Lazy load: the first call pays the Assembly.Load cost and later calls return the
                // cached reference.
                if (_asm == null)
                {
                    _asm = Assembly.Load("Assembly-CSharp-Editor");
                }

                return _asm;
            }
        }

        /// <summary>
        /// Resolves className as a full type name in the cached assembly, then searches that type's
        /// public and non-public, instance and static methods; DeclaredOnly means methods inherited
        /// from a base type are not found.
        /// </summary>
        public static MethodInfo GetMethod(string className, string methodName)
        {
            var type = JDReflectionUtility.AssemblyCSharp.GetType(className);
            return type.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance
                | BindingFlags.Static | BindingFlags.InvokeMethod | BindingFlags.DeclaredOnly);
        }

        /// <summary>
        /// Passes null as the target, so the resolved method must be static; args are handed to
        /// Invoke in order.
        /// </summary>
        private static object InvokeStaticMethod(string className, string methodName, params object[] args)
        {
            var methodInfo = JDReflectionUtility.GetMethod(className, methodName);
            return methodInfo.Invoke(null, args);
        }

        /// <summary>
        /// Same name resolution as GetMethod but without DeclaredOnly, so inherited members visible
        /// to the type can match as well.
        /// </summary>
        public static PropertyInfo GetProperty(string className, string propName)
        {
            var type = JDReflectionUtility.AssemblyCSharp.GetType(className);
            return type.GetProperty(propName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance
                | BindingFlags.Static | BindingFlags.InvokeMethod);
        }

        /// <summary>
        /// Like GetProperty, matches the field name across public, non-public, instance and static
        /// fields of the named type.
        /// </summary>
        public static FieldInfo GetField(string className, string fieldName)
        {
            var type = JDReflectionUtility.AssemblyCSharp.GetType(className);
            return type.GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance
                | BindingFlags.Static | BindingFlags.InvokeMethod);
        }
        
        /// <summary>
        /// Public and non-public fields are enumerated, so the SerializeField check in IsValid
        /// also applies to private fields from this path.
        /// </summary>
        public static List<FieldInfo> GetAllValidFields(object obj, bool ignoreUnityObject = true, bool ignoreAccessLimit = true)
        {
            List<FieldInfo> list = new List<FieldInfo>();
            // Uses the runtime type of obj, so fields of a derived type are included even when the
            // caller holds a base reference; static fields are enumerated too.
            var fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            for (int i = 0; i < fields.Length; i++)
            {
                if (IsValid(fields[i], ignoreUnityObject, ignoreAccessLimit))
                {
                    list.Add(fields[i]);
                }
            }
            return list;
        }
        
        /// <summary>
        /// 是否有效字段
        /// </summary>
        private static bool IsValid(FieldInfo fieldInfo, bool ignoreUnityObject, bool ignoreAccessLimit)
        {
            if (fieldInfo == null)
            {
                return false;
            }

            // HideInInspector takes priority: a field marked with it is rejected even if it is
            // public.
            if (fieldInfo.GetCustomAttributes(typeof(HideInInspector), true).Length > 0)
            {
                return false;
            }

            // A public field always passes this gate; a non-public one passes only when
            // ignoreAccessLimit is true and it carries SerializeField.
            if (!(fieldInfo.IsPublic || (ignoreAccessLimit && fieldInfo.GetCustomAttributes(typeof(SerializeField), true).Length > 0)))
            {
                return false;
            }

            Type type = fieldInfo.FieldType;
            // Arrays and List<T> are accepted without checking their element type, so even a
            // List<Dictionary<int,int>> field counts as valid.
            if (type.IsArray)
            {
                return true;
            }
            else if (type.IsGenericType)
            {
                Type openType = type.GetGenericTypeDefinition();
                // Any other generic type, such as a Dictionary, falls through to the final false.
                if (openType == typeof(List<>))
                {
                    return true;
                }
            }
            else if (IsSerializable(type) || (!ignoreUnityObject && typeof(UnityEngine.Object).IsAssignableFrom(type)))
            {
                // Reached for non-array, non-generic types that are enums, built-in scalars or
                // listed Unity types. When ignoreUnityObject is false, any UnityEngine.Object
                // subclass, such as a Texture2D reference, also reaches it.
                return true;
            }

            return false;
        }

        private static bool IsSerializable(Type type)
        {
            // Enums pass regardless of their underlying type.
            if (type.IsEnum)
            {
                return true;
            }
            else
            {
                // TypeCode covers the built-in scalar types and string; Unity structs like Vector3
                // report TypeCode.Object and fall through to the explicit list below.
                TypeCode typeCode = Type.GetTypeCode(type);
                switch (typeCode)
                {
                    case TypeCode.Boolean:
                    case TypeCode.Byte:
                    case TypeCode.Char:
                    case TypeCode.DateTime:
                    case TypeCode.Decimal:
                    case TypeCode.Double:
                    case TypeCode.Empty:
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.Int64:
                    case TypeCode.SByte:
                    case TypeCode.Single:
                    case TypeCode.String:
                    case TypeCode.UInt16:
                    case TypeCode.UInt32:
                    case TypeCode.UInt64:
                        return true;
                }
            }

            // Only these exact types count; a subclass or any other struct, such as Bounds,
            // returns false.
            return type == typeof(Vector2)
                    || type == typeof(Vector2Int)
                    || type == typeof(Vector3)
                    || type == typeof(Vector3Int)
                    || type == typeof(Vector4)
                    || type == typeof(Quaternion)
                    || type == typeof(Rect)
                    || type == typeof(RectInt)
                    || type == typeof(Color)
                    || type == typeof(AnimationCurve)
                    || type == typeof(LayerMask)
                    || type == typeof(Gradient);
        }
    }
}
