// Stand-in for the UnityScript runtime (Boo.Lang.dll and UnityScript.Lang.dll): the members that the decompiled scripts call.
using System;
using System.Collections;

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		public static string op_Addition(string lhs, string rhs) => lhs + rhs;
		public static object Coerce(object value, Type toType) => value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);
	}
}

namespace UnityScript.Lang {
	public class Array : ArrayList {
		public Array(params object[] items) : base(items) {
		}
	}

	public static class UnityRuntimeServices {
		public static IEnumerator GetEnumerator(object obj) => ((IEnumerable) obj).GetEnumerator();
	}
}
