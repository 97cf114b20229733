// Stand-in for the Unity engine (UnityEngine): the Java bridge of an Android phone that is not there.
// There is no Java runtime: objects and classes are made without effect, calls do nothing and answer
// default values (default(T), IntPtr.Zero), and proxies are never called back from Java (only a
// stand-in of a Java library calls AndroidJavaProxy.Invoke).
using System;

namespace UnityEngine {
  public class AndroidJavaObject : IDisposable {
    public AndroidJavaObject(string className, params object[] args) { }

    public void Call(string methodName, params object[] args) { }
    public ReturnType Call<ReturnType>(string methodName, params object[] args) => default;
    public void CallStatic(string methodName, params object[] args) { }
    public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => default;
    public FieldType GetStatic<FieldType>(string fieldName) => default;
    public IntPtr GetRawObject() => IntPtr.Zero;
    public IntPtr GetRawClass() => IntPtr.Zero;
    public void Dispose() { }
  }

  public class AndroidJavaClass : AndroidJavaObject {
    public AndroidJavaClass(string className) : base(className) { }
  }

  public class AndroidJavaProxy {
    public AndroidJavaProxy(string javaInterface) { }

    /// <summary>
    /// How Java calls the proxy: the C# method of that name (and as many parameters) is called.
    /// Nothing calls it here but a stand-in of a Java library.
    /// </summary>
    public virtual AndroidJavaObject Invoke(string methodName, object[] args) {
      foreach (var method in GetType().GetMethods(
        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic
      )) {
        if (method.Name == methodName && method.GetParameters().Length == args.Length) {
          method.Invoke(this, args);
          return null;
        }
      }
      throw new AndroidJavaException($"No method {methodName} with {args.Length} arguments in {GetType()}");
    }
  }

  public sealed class AndroidJavaException : Exception {
    internal AndroidJavaException(string message) : base(message) { }
  }

#pragma warning disable CS8981 // Unity's name
  public struct jvalue { }
#pragma warning restore CS8981

  public static class AndroidJNI {
    public static IntPtr FindClass(string name) => IntPtr.Zero;
    public static IntPtr NewStringUTF(string bytes) => IntPtr.Zero;
    public static IntPtr NewObjectArray(int size, IntPtr clazz, IntPtr obj) => IntPtr.Zero;
    public static void SetObjectArrayElement(IntPtr array, int index, IntPtr obj) { }
    public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) => IntPtr.Zero;
  }

  public static class AndroidJNIHelper {
    public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) => IntPtr.Zero;
    public static jvalue[] CreateJNIArgArray(object[] args) => new jvalue[args.Length];
  }
}
