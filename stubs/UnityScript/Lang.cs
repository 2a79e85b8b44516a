// Stand-in for the UnityScript and Boo runtime that the scripts converted from UnityScript call.
// Neither is served by a package registry; only the members that the scripts use are kept.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang {
	// UnityScript's growable list of any values.
	public class Array : IEnumerable {
		readonly List<object> items = new List<object>();

		public static explicit operator Array (System.Array values) {
			Array array = new Array();
			foreach (object value in values) array.Add(value);
			return array;
		}

		public int length { get { return items.Count; } }
		public object this[int index] { get { return items[index]; } set { items[index] = value; } }
		public void Add (object value) { items.Add(value); }
		public IEnumerator GetEnumerator () { return items.GetEnumerator(); }
	}

	public static class UnityRuntimeServices {
		public static IEnumerator GetEnumerator (object value) { return ((IEnumerable)value).GetEnumerator(); }
		// Writes a changed value-type item back into the list being walked; the loops here walk
		// references and hand back the item they got, so there is nothing to write.
		public static void Update (IEnumerator enumerator, object newValue) { }
	}
}

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		public static object Coerce (object value, Type toType) {
			return value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);
		}
	}
}
