// Stand-in for the UnityScript runtime (UnityScript.Lang.dll): the members that the scripts call.
using System.Collections;

namespace UnityScript.Lang {
	public class Array : ArrayList {
		public Array(params object[] items) : base(items) {
		}
	}
}
