/*
 * Supplies simple wrappers around arrays and key/value pairs. The concrete, non-generic subclasses
 * fix the element types and carry [Serializable], so Unity can store these values in fields.
 */
using System;
using UnityEngine;

namespace Components
{
	public class SerializableArray<T>
	{
		public T[] array;
		public T this[int index] {
			get { return array [index]; }
			set { array [index] = value; }
		}
		/// <summary>
		/// The parameterless constructor gives an empty array, so Length is 0 rather than throwing
		/// on null.
		/// </summary>
		public SerializableArray() { array = new T[0]; }
		/// <summary>
		/// Elements start at default values, for example null for Transform. Indexing outside
		/// 0..num-1 throws.
		/// </summary>
		public SerializableArray(int num) { array = new T[num]; }
		public  int Length { get { return array.Length; } }
	}

	[Serializable]
	public class IntArray : SerializableArray<int>
	{
	}

	[Serializable]
	public class ColorArray : SerializableArray<Color> {
	}

	//list size need to manually assign
	[Serializable]
	public class TransformArray : SerializableArray<Transform> {
	}

	[Serializable]
	public class Vector2Array : SerializableArray<Vector2> {
	}

	public class SerializableKeyValue<T,U>
	{
		public T key;
		public U value;
	}


	[System.Serializable]
	public class IntToRectTransform : SerializableKeyValue<int,RectTransform>
    {

    }




}
