// Stand-in for Unity's Java bridge: calls the C# stand-ins of the Java classes (stubs/Android) by reflection.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        const BindingFlags ALL = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        protected string className;
        protected Type type;
        protected object instance;

        public AndroidJavaObject(string _className, params object[] _args)
        {
            Find(_className);
            // A class name with no matching C# type only logs here, and later calls on the object
            // also only log and return defaults, unlike Unity, which throws for a Java class it
            // cannot find.
            if (type != null)
                instance = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Unwrap(_args), null);
            else
                Log("<init>", _args);
        }

        protected AndroidJavaObject() { }

        private AndroidJavaObject(object _instance)
        {
            instance = _instance;
            type = _instance.GetType();
            className = type.FullName;
        }

        protected void Find(string _className)
        {
            className = _className;
            type = typeof(AndroidJavaObject).Assembly.GetType(_className);
        }

        public void Call(string _methodName, params object[] _args) { Invoke(_methodName, _args); }
        public T Call<T>(string _methodName, params object[] _args) { return To<T>(Invoke(_methodName, _args)); }
        public void CallStatic(string _methodName, params object[] _args) { Invoke(_methodName, _args); }
        public T CallStatic<T>(string _methodName, params object[] _args) { return To<T>(Invoke(_methodName, _args)); }

        public T GetStatic<T>(string _fieldName)
        {
            if (type == null)
            {
                Log(_fieldName, null);
                return default(T);
            }
            FieldInfo field = type.GetField(_fieldName, ALL);
            if (field != null)
                return To<T>(field.GetValue(null));
            return To<T>(type.GetProperty(_fieldName, ALL).GetValue(null, null));
        }

        /// <summary>
        /// Does nothing here; Unity's Dispose releases the Java reference.
        /// </summary>
        public void Dispose() { }

        private object Invoke(string _name, object[] _args)
        {
            if (type == null)
            {
                Log(_name, _args);
                return null;
            }
            // Matches on name and argument count only, not on argument types as Unity's Java
            // signature lookup does.
            MethodInfo method = type.GetMethods(ALL).First(m => m.Name == _name && m.GetParameters().Length == _args.Length);
            return method.Invoke(method.IsStatic ? null : instance, Unwrap(_args));
        }

        private static object[] Unwrap(object[] _args)
        {
            return _args.Select(a => a is AndroidJavaObject ? ((AndroidJavaObject)a).instance : a).ToArray();
        }

        private static T To<T>(object _value)
        {
            if (_value == null)
                return default(T);
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(_value);
            if (_value is T)
                return (T)_value;
            return (T)Convert.ChangeType(_value, typeof(T));
        }

        private void Log(string _name, object[] _args)
        {
            Debug.Log("java call: " + className + "." + _name + (_args == null ? "" : "(" + string.Join(", ", _args.Select(a => "" + a).ToArray()) + ")"));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string _className)
        {
            Find(_className);
        }
    }
}
