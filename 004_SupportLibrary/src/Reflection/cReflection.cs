using System;
using System.Reflection;
using SupportLibrary.LogConsole;

namespace SupportLibrary.Reflection
{
    /// <summary>
    /// Class implements helper functions for dynamic execution of a program fragment.
    /// </summary>
    public static class cReflection
    {
        /// <summary>
        /// Returns instance of type represented by string name from given assembly object.
        /// </summary>
        /// <param name="name">type name in format namespace.type_name</param>
        /// <param name="assembly">Assembly object</param>
        /// <returns>type (Type object), null if instance of type not exists in given assembly</returns>
        static public Type FindType(string name, Assembly assembly)
        {
            // Get type from assembly.
            if (assembly != null)
            {
                try
                {
                    // Needs the full namespace-qualified name. An unknown name returns null; a
                    // malformed one throws, and the catch turns that into null.
                    return assembly.GetType(name);
                }
                catch
                {
                    // Do nothing.
                }
            }

            return null;
        }

        /// <summary>
        /// Returns instance of type represented by string name from given list of types.
        /// </summary>
        /// <param name="name">type name</param>
        /// <param name="type_list">type list</param>
        /// <returns>type (Type object), null if instance of type not exists in given assembly</returns>
        static public Type FindType(string name, Type[] type_list)
        {
            // Find type in list.
            if (type_list != null)
            {
                foreach (Type type in type_list)
                {
                    // Unlike the Assembly overload, this compares the short Name without the
                    // namespace, and the first match wins.
                    if ((type != null) && (type.Name == name))
                    {
                        return type;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns instance of type interface represented by string name from given object.
        /// </summary>
        /// <param name="name">type name in format namespace.type_name</param>
        /// <param name="t">Type object</param>
        /// <returns>type interface, null if interface of type not found</returns>
        public static Type FindInterface(string name, Type t)
        {
            // Get type from assembly.
            if (t != null)
            {
                try
                {
                    // GetInterface throws when the name matches more than one interface; the catch
                    // turns that into null.
                    return t.GetInterface(name);
                }
                catch
                {
                    // Do nothing.
                }
            }
            return null;
        }

        /// <summary>
        /// Returns instance of type interface represented by string name from given array of interfaces.
        /// </summary>
        /// <param name="name">type name</param>
        /// <param name="i_list">interface list</param>
        /// <returns>type, null if interface of type not found</returns>
        static public Type FindInterface(string name, Type[] i_list)
        {
            // Find type in list.
            if (i_list != null)
            {
                foreach (Type interface_type in i_list)
                {
                    if ((interface_type != null) && (interface_type.Name == name))
                    {
                        return interface_type;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Check if class type implements given interface type.
        /// </summary>
        /// <param name="class_type">class type</param>
        /// <param name="interface_type">interface type</param>
        /// <returns>true, if if class implements given interface type</returns>
        static public bool IsClassImplementsInterface(Type class_type, Type interface_type)
        {
            // Check if class implements interface.
            if ((class_type != null) && (interface_type != null))
            {
                // Looks up by short name and then checks the exact Type with Equals, so a
                // same-named interface from another namespace or assembly is not accepted.
                Type class_instance_interface = FindInterface(interface_type.Name, class_type);
                if (class_instance_interface != null)
                {
                    return class_instance_interface.Equals(interface_type);
                }
                // A short name shared by several interfaces (such as two closed forms of one
                // generic interface) finds none, so the exact Type is looked for among them all.
                return Array.IndexOf(class_type.GetInterfaces(), interface_type) >= 0;
            }
            return false;
        }

        /// <summary>
        /// Returns instance of method represented by string name from given object.
        /// </summary>
        /// <param name="name">method name</param>
        /// <param name="t">Type object</param>
        /// <returns>method object, null if method not found</returns>
        public static MethodInfo FindMethod(string name, Type t)
        {
            // Get method from type.
            if (t != null)
            {
                try
                {
                    // GetMethod with only a name sees public methods only and throws on overloads;
                    // the catch turns that into null. Overloaded methods therefore cannot be
                    // invoked by name.
                    return t.GetMethod(name);
                }
                catch
                {
                    // Do nothing.
                }
            }
            return null;
        }

        /// <summary>
        /// Returns instance of method represented by string name from given array of method objects.
        /// </summary>
        /// <param name="name">method name</param>
        /// <param name="mi_list">method list</param>
        /// <returns>method object, null if method not found</returns>
        static public MethodInfo FindMethod(string name, MethodInfo[] mi_list)
        {
            // Find method in list.
            if (mi_list != null)
            {
                foreach (MethodInfo method_info in mi_list)
                {
                    if ((method_info != null) && (method_info.Name == name))
                    {
                        return method_info;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Invoke method with given name and parameters from instance.
        /// </summary>
        /// <param name="name">method name</param>
        /// <param name="parameters">method invoke parameters</param>
        /// <param name="instance">instance of class, null if class method is static</param>
        /// <param name="override_instance_type">override type of instance, override only type, call always to the instance</param>
        /// <returns>function return value, exception if function not found</returns>
        public static object InvokeMethod(string name, object[] parameters, object instance, Type override_instance_type)
        {
            MethodInfo method_info = null;
            // With no override type, a null instance leaves no type to search, so static methods
            // need an override type.
            if (override_instance_type == null)
            {
                // Override not used, get type from object.
                if (instance != null)
                {
                    // Uses the runtime type, so a public method declared only on a derived class
                    // is found.
                    method_info = FindMethod(name, instance.GetType());
                }
            }
            else
            {
                // Override used, get type from override.
                method_info = FindMethod(name, override_instance_type);
            }
            if (method_info != null)
            {
                // Exceptions thrown by the target arrive wrapped in TargetInvocationException. A
                // wrong argument count or type throws here as well.
                return method_info.Invoke(instance, parameters);
            }
            throw new Exception("Unknown function.");
        }

        /// <summary>
        /// Invoke method with given name and parameters from instance.
        /// </summary>
        /// <param name="name">method name</param>
        /// <param name="parameters">method invoke parameters</param>
        /// <param name="instance">instance of class, null if class method is static</param>
        /// <returns>function return value, exception if function not found</returns>
        public static object InvokeMethod(string name, object[] parameters, object instance)
        {
            return InvokeMethod(name, parameters, instance, null);
        }

        /// <summary>
        /// Returns instance of field represented by string name from given object.
        /// </summary>
        /// <param name="name">field name</param>
        /// <param name="t">Type object</param>
        /// <returns>FieldInfo object, null if field not found</returns>
        public static FieldInfo FindValue(string name, Type t)
        {
            // Get FieldInfo from type.
            if (t != null)
            {
                try
                {
                    // Public fields only. For a static field, pass a null instance together with
                    // an override type.
                    return t.GetField(name);
                }
                catch
                {
                    // Do nothing.
                }
            }
            return null;
        }

        /// <summary>
        /// Returns instance of field represented by string name from given array of FieldInfo objects.
        /// </summary>
        /// <param name="name">field name</param>
        /// <param name="fi_list">field info list</param>
        /// <returns>FieldInfo object, null if field not found</returns>
        public static FieldInfo FindValue(string name, FieldInfo[] fi_list)
        {
            // Find field in list.
            if (fi_list != null)
            {
                foreach (FieldInfo field_info in fi_list)
                {
                    if ((field_info != null) && (field_info.Name == name))
                    {
                        return field_info;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns value of field by requested name from given instance.
        /// </summary>
        /// <param name="name">field name</param>
        /// <param name="instance">instance of class, null if class field is static</param>
        /// <param name="override_instance_type">override type of instance, override only type, call always to the instance</param>
        /// <returns>field value, exception if field not found</returns>
        public static object GetValue(string name, object instance, Type override_instance_type)
        {
            FieldInfo field_info = null;
            if (override_instance_type == null)
            {
                // Override not used, get type from object.
                if (instance != null)
                {
                    field_info = FindValue(name, instance.GetType());
                }
            }
            else
            {
                // Override used, get type from override.
                field_info = FindValue(name, override_instance_type);
            }
            if (field_info != null)
            {
                return field_info.GetValue(instance);
            }
            // A missing field throws, while a failed set in SetValue only returns false.
            throw new Exception("Unknown field.");
        }

        /// <summary>
        /// Returns value of field by requested name from given instance.
        /// </summary>
        /// <param name="name">field name</param>
        /// <param name="instance">instance of class, null if class method is static</param>
        /// <returns>field value, exception if field not found</returns>
        public static object GetValue(string name, object instance)
        {
            return GetValue(name, instance, null);
        }

        /// <summary>
        /// Returns value of field by requested name from given instance of class T.
        /// </summary>
        /// <param name="name">field name</param>
        /// <param name="instance">instance of class, null if class method is static</param>
        /// <param name="override_instance_type">override type of instance, override only type, call always to the instance</param>
        /// <returns>field value, exception if method not found</returns>
        public static T GetValue<T>(string name, object instance, Type override_instance_type)
        {
            object result = GetValue(name, instance, override_instance_type);
            try
            {
                // Only a cast, with no conversion: a boxed int read as long gives default(T). A
                // null result also gives default(T).
                return (T)result;
            }
            catch
            {
                // Convert error.
                return default(T);
            }
        }

        /// <summary>
        /// Returns value of field by requested name from given instance of class T.
        /// </summary>
        /// <param name="name">field name</param>
        /// <param name="instance">instance of class, null if class method is static</param>
        /// <returns>field value, exception if method not found</returns>
        public static T GetValue<T>(string name, object instance)
        {
            return GetValue<T>(name, instance, null);
        }

        /// <summary>
        /// Sets value of field by requested name from given instance.
        /// </summary>
        /// <param name="name">field name</param>
        /// <param name="value">new field value, exception if field not found</param>
        /// <param name="instance">instance of class, null if class field is static</param>
        /// <param name="override_instance_type">override type of instance, override only type, call always to the instance</param>
        /// <returns>true, if value of field was set</returns>
        public static bool SetValue(string name, object value, object instance, Type override_instance_type)
        {
            FieldInfo field_info = null;
            if (override_instance_type == null)
            {
                // Override not used, get type from object.
                if (instance != null)
                {
                    field_info = FindValue(name, instance.GetType());
                }
            }
            else
            {
                // Override used, get type from override.
                field_info = FindValue(name, override_instance_type);
            }
            if (field_info != null)
            {
                try
                {
                    // A type mismatch or a write to a read-only field throws, and this method
                    // turns that into a false return.
                    field_info.SetValue(instance, value);
                    return true;
                }
                catch
                {
                    // Do nothing.
                }
            }

            return false;
        }

        /// <summary>
        /// Sets value of field by requested name from given instance.
        /// </summary>
        /// <param name="name">field name</param>
        /// <param name="value">new field value</param>
        /// <param name="instance">instance of class, null if class method is static</param>
        /// <returns>true, if value of field was set</returns>
        public static bool SetValue(string name, object value, object instance)
        {
            return SetValue(name, value, instance, null);
        }

        /// <summary>
        /// Returns instance of property represented by string name from given object.
        /// </summary>
        /// <param name="name">property name</param>
        /// <param name="t">Type object</param>
        /// <returns>PropertyInfo object, null if property not found</returns>
        public static PropertyInfo FindProperty(string name, Type t)
        {
            // Get PropertyInfo from type.
            if (t != null)
            {
                try
                {
                    // GetProperty throws when the name matches more than one property, as with
                    // overloaded indexers; the catch turns that into null.
                    return t.GetProperty(name);
                }
                catch
                {
                    // Do nothing.
                }
            }
            return null;
        }

        /// <summary>
        /// Returns instance of property represented by string name from given array of PropertyInfo objects.
        /// </summary>
        /// <param name="name">field name</param>
        /// <param name="pi_list">property info list</param>
        /// <returns>PropertyInfo object, null if property not found</returns>
        public static PropertyInfo FindProperty(string name, PropertyInfo[] pi_list)
        {
            // Find property in list.
            if (pi_list != null)
            {
                foreach (PropertyInfo property_info in pi_list)
                {
                    if ((property_info != null) && (property_info.Name == name))
                    {
                        return property_info;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns value of property by requested name from given instance.
        /// </summary>
        /// <param name="name">property name</param>
        /// <param name="instance">instance of class, null if class property is static</param>
        /// <param name="override_instance_type">override type of instance, override only type, call always to the instance</param>
        /// <returns>property value, exception if property not found</returns>
        public static object GetProperty(string name, object instance, Type override_instance_type)
        {
            PropertyInfo property_info = null;
            if (override_instance_type == null)
            {
                // Override not used, get type from object.
                if (instance != null)
                {
                    property_info = FindProperty(name, instance.GetType());
                }
            }
            else
            {
                // Override used, get type from override.
                property_info = FindProperty(name, override_instance_type);
            }
            if (property_info != null)
            {
                if (property_info.CanRead)
                {
                    // The null index argument means indexed properties throw here.
                    return property_info.GetValue(instance, null);
                }
                else
                {
                    throw new Exception("Property is not readable.");
                }
            }
            throw new Exception("Unknown property.");
        }

        /// <summary>
        /// Returns value of property by requested name from given instance.
        /// </summary>
        /// <param name="name">property name</param>
        /// <param name="instance">instance of class, null if class method is static</param>
        /// <returns>property value, exception if property not found</returns>
        public static object GetProperty(string name, object instance)
        {
            return GetProperty(name, instance, null);
        }

        /// <summary>
        /// Returns value of property by requested name from given instance of class T.
        /// </summary>
        /// <param name="name">property name</param>
        /// <param name="instance">instance of class, null if class method is static</param>
        /// <param name="override_instance_type">override type of instance, override only type, call always to the instance</param>
        /// <returns>property value, exception if method not found</returns>
        public static T GetProperty<T>(string name, object instance, Type override_instance_type)
        {
            object result = GetProperty(name, instance, override_instance_type);
            try
            {
                return (T)result;
            }
            catch
            {
                // Convert error.
                return default(T);
            }
        }

        /// <summary>
        /// Returns value of property by requested name from given instance of class T.
        /// </summary>
        /// <param name="name">property name</param>
        /// <param name="instance">instance of class, null if class method is static</param>
        /// <returns>property value, exception if method not found</returns>
        public static T GetProperty<T>(string name, object instance)
        {
            return GetProperty<T>(name, instance, null);
        }

        /// <summary>
        /// Sets value of property by requested name from given instance.
        /// </summary>
        /// <param name="name">property name</param>
        /// <param name="value">new property value, exception if property not found</param>
        /// <param name="instance">instance of class, null if class property is static</param>
        /// <param name="override_instance_type">override type of instance, override only type, call always to the instance</param>
        /// <returns>true, if value of field was set</returns>
        public static bool SetProperty(string name, object value, object instance, Type override_instance_type)
        {
            PropertyInfo property_info = null;
            if (override_instance_type == null)
            {
                // Override not used, get type from object.
                if (instance != null)
                {
                    property_info = FindProperty(name, instance.GetType());
                }
            }
            else
            {
                // Override used, get type from override.
                property_info = FindProperty(name, override_instance_type);
            }
            if (property_info != null)
            {
                try
                {
                    // A property without a setter returns false instead of throwing.
                    if (property_info.CanWrite)
                    {
                        property_info.SetValue(instance, value, null);
                        return true;
                    }
                }
                catch
                {
                    // Do nothing.
                }
            }

            return false;
        }

        /// <summary>
        /// Sets value of property by requested name from given instance.
        /// </summary>
        /// <param name="name">property name</param>
        /// <param name="value">new property value, exception if field not found</param>
        /// <param name="instance">instance of class, null if class property is static</param>
        /// <returns>true, if value of field was set</returns>
        public static bool SetProperty(string name, object value, object instance)
        {
            return SetProperty(name, value, instance, null);
        }

        /// <summary>
        /// Returns new instance of type requested from given type.
        /// </summary>
        /// <param name="t">type</param>
        /// <returns>new instance of type, null if instance was not created successfully</returns>
        public static object CreateInstance(Type t)
        {
            // Create new instance.
            if (t != null)
            {
                try
                {
                    // Needs a public parameterless constructor; any failure, including an
                    // exception from that constructor, gives null.
                    return Activator.CreateInstance(t);
                }
                catch
                {
                    // Do nothing.
                }
            }
            return null;
        }
    }
}
