/*
 * Converts between C# collections and Java collections or arrays through Unity's JNI wrappers.
 * Dictionaries become java.util.HashMap by calling put through a raw JNI method ID, lists become
 * java.util.ArrayList, and string arrays become Java String arrays. A HashMap of strings can also
 * be read back into a Dictionary. The object-valued map path depends on a lazily built table that
 * maps boxed C# primitive types to Java wrapper class names.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace SydaTec
{
	public class CSharpUtil
	{
		/// <summary>
		/// This table is filled on first use by GenerateObjectForAndroid and is then reused.
		/// </summary>
		private static Dictionary<Type, string> androidClassTable = null;
		public static AndroidJavaObject getHashMapFromDictionary(IDictionary<string, string> parameters)
		{
			AndroidJavaObject hashMap = new AndroidJavaObject("java.util.HashMap");
			// The put method ID is looked up once per call and reused for every entry, and the
			// args array is refilled for each entry.
			IntPtr methodId = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			var args = new object[2];
			foreach (KeyValuePair<string, string> entry in parameters)
			{
				try
				{
					// Each C# wrapper is disposed right after put, while the HashMap keeps its own
					// reference to the stored Java strings.
					using (AndroidJavaObject keyJSTR = new AndroidJavaObject("java.lang.String", entry.Key))
					{
						using (AndroidJavaObject valJSTR = new AndroidJavaObject("java.lang.String", entry.Value))
						{
							args[0] = keyJSTR;
							args[1] = valJSTR;

							AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), methodId, AndroidJNIHelper.CreateJNIArgArray(args));
						}
					}
				}
				catch (Exception e)
				{
					// A failing entry is logged and skipped, so the remaining pairs are still
					// added.
					Log.error(e);
					Log.error($"{nameof (getHashMapFromDictionary)}: error while trying to add KV {entry}");
				}
			}

			return hashMap;
		}

		public static AndroidJavaObject getHashMapFromDictionaryObject(Dictionary<string,object> parameters)
		{

			AndroidJavaObject hashMap = new AndroidJavaObject("java.util.HashMap");
			IntPtr methodId = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			var args = new object[2];
			foreach (KeyValuePair<string, object> entry in parameters)
			{
				// A null key is sent as an empty Java string. There is no try/catch here, so any
				// failure stops the whole conversion.
				using (AndroidJavaObject keyJSTR = new AndroidJavaObject("java.lang.String", entry.Key ?? ""))
				{
					using (AndroidJavaObject valJSTR = GenerateObjectForAndroid(entry.Value))
					{
						args[0] = keyJSTR;
						args[1] = valJSTR;

						AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), methodId, AndroidJNIHelper.CreateJNIArgArray(args));
					}
				}
			}


			return hashMap;
		}

		private static AndroidJavaObject GenerateObjectForAndroid(object v) {
			if (androidClassTable == null) {
				androidClassTable = new Dictionary<Type, string>();
				androidClassTable[typeof(string)] = "java.lang.String";
				androidClassTable[typeof(int)] = "java.lang.Integer";
				androidClassTable[typeof(long)] = "java.lang.Long";
				androidClassTable[typeof(float)] = "java.lang.Float";
				androidClassTable[typeof(double)] = "java.lang.Double";
				androidClassTable[typeof(bool)] = "java.lang.Boolean";
			}
			// The lookup uses the exact runtime type. For example, an int maps to
			// java.lang.Integer, but a type missing from the table, such as short, throws
			// KeyNotFoundException, and a null value throws at GetType.
			String javaClassName = androidClassTable[v.GetType()];
			return new AndroidJavaObject(javaClassName, v);
		}

		public static AndroidJavaObject getArrayListFromList(List<string> parameters)
		{
			// Null input returns null rather than an empty list, while an empty list gives an
			// empty ArrayList.
			AndroidJavaObject arrayList = null;
			if (parameters != null)
			{
				arrayList = new AndroidJavaObject("java.util.ArrayList");
				foreach (string s in parameters)
				{

					arrayList.Call<bool>("add", s);
				}
			}
			return arrayList;
		}

		public static Dictionary<string, string> getDictionaryFromHashMap(AndroidJavaObject hm)
		{
			var dictionary = new Dictionary<string, string>();
			if (hm == null)
			{
				return dictionary;
			}
			// Keys are walked through the keySet iterator, and each value is fetched with get.
			// Both keys and values are read as strings.
			AndroidJavaObject keySet = hm.Call<AndroidJavaObject>("keySet");
			AndroidJavaObject iterator = keySet.Call<AndroidJavaObject>("iterator");

			if (iterator == null)
			{
				return dictionary;
			}
			else
			{
				while (iterator.Call<bool>("hasNext"))
				{
					string key = iterator.Call<string>("next");
					string value = hm.Call<string>("get", key);
					dictionary.Add(key, value);
				}
			}
			return dictionary;
		}

		public static AndroidJavaObject javaArrayFromCS(string[] values)
		{
			AndroidJavaClass arrayClass = new AndroidJavaClass("java.lang.reflect.Array");
			// Builds a String[] of the same length through java.lang.reflect.Array, then sets each
			// slot from a new Java string.
			AndroidJavaObject arrayObject = arrayClass.CallStatic<AndroidJavaObject>("newInstance", new AndroidJavaClass("java.lang.String"), values.Length);

			for (int i = 0; i < values.Length; i++) {
				using (var value = new AndroidJavaObject("java.lang.String", values[i]))
					arrayClass.CallStatic("set", arrayObject, i, value);
			}

			return arrayObject;
		}

		private IntPtr ConvertToStringJNIArray(string[] array) {
			IntPtr stringClass = AndroidJNI.FindClass("java/lang/String");
			IntPtr emptyString = AndroidJNI.NewStringUTF("");
			// Every slot starts as the empty-string element given here and is then overwritten
			// with the matching converted string.
			IntPtr arrayObject = AndroidJNI.NewObjectArray(array.Length, stringClass, emptyString);

			for (int i=0; i<array.Length; i++)
				AndroidJNI.SetObjectArrayElement(arrayObject, i, AndroidJNI.NewStringUTF(array[i]));

			return arrayObject;
		}
	}
}
