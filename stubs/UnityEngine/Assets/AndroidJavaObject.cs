// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass, answering as on a desktop.
namespace UnityEngine
{
    /// <summary>
    /// There is no Java VM: a call is logged and answers the default value; a static object field answers
    /// an object of the same kind, so chained calls go on.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args) { _className = className; }

        public void Call(string methodName, params object[] args)
        {
            if (!AndroidActivity.Answer(_className, methodName, args)) Skip(methodName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Skip(methodName);
            return default;
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Skip(methodName);
            return default;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(_className + "." + fieldName);
            return default;
        }

        private void Skip(string methodName)
        {
            Debug.Log("AndroidJavaObject: " + _className + "." + methodName + " skipped (not on Android)");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
