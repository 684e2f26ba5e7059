/*
 * The combat log: every hit and damage line goes to the output, with its rich-text colour tags
 * taken off.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace TDTK {
	public class UILog {
		public static void Show(string msg){
			Debug.Log(Regex.Replace(msg, "</?color[^>]*>", ""));
		}
	}
}
