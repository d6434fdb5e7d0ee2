/*
 * Reports whether the Animator's controller declares a parameter with exactly the given name.
 */
using UnityEngine;

public static class AnimatorExtensions {
	public static bool ContainsParam(this Animator _Anim, string _ParamName) {
		foreach (AnimatorControllerParameter param in _Anim.parameters) {
			if (param.name == _ParamName) return true;
		}
		return false;
	}
}
