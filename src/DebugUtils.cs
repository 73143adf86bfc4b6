/*
 * Debug-only assertion helper that logs the failing caller's method, file and line, then throws.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class DebugUtils {
	
    /// <summary>
    /// Conditional removes every call, with its argument expression, from builds without DEBUG.
    /// Frame 1 is the caller, and its file and line need debug symbols.
    /// </summary>
    [Conditional("DEBUG")]
	public static void Assert(bool condition) {
		if (!condition) {
            StackFrame _kSF = new StackFrame(1, true);
            System.Reflection.MethodBase mb = _kSF.GetMethod();
            string sFileName = _kSF.GetFileName();
            int iFileLine = _kSF.GetFileLineNumber();

            string sInfo = "Assert!Fun:" + mb.ToString() + " File:" + sFileName + " Num:" + iFileLine.ToString();
            Debug.Log(sInfo);
            throw new System.Exception();
		}	
	}
}
