/*
 * Static OnGUI entry point whose body is empty, so calls to it draw nothing.
 */
using UnityEngine;


public static class DebugOnGUIManager
{
	public static void OnGUI () {
	}
}
