/*
 * The host's input: one typed command a line stands for the player's clicks, taps and keys.
 *   press NAME | tap X Z | key NAME | type NAME TEXT | slide NAME VALUE | gui LABEL | load N | wait S | show | quit
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	public static class Commands {
		/// <summary>Runs one command line and prints what it did; returns false on quit.</summary>
		public static bool Execute(string line){
			string[] w=line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if(w.Length==0) return true;
			string arg=w.Length>1 ? w[1] : string.Empty;
			switch(w[0]){
				case "press": Press(arg); break;
				case "tap":
					string[] xz=line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if(xz.Length==3 && Number(xz[1], out float x) && Number(xz[2], out float z)) Tap(x, z);
					else Console.WriteLine("tap wants X Z");
					break;
				case "key":
					if(Enum.TryParse(arg, true, out KeyCode key)){ Input.SimulateKey(key); Engine.Frame(); }
					else Console.WriteLine("unknown key: "+arg);
					break;
				case "type":
					InputField field=Find<InputField>(arg);
					if(field==null) Console.WriteLine("no active input field: "+arg);
					else{ field.text=w.Length>2 ? w[2] : string.Empty; Engine.Frame(); }
					break;
				case "slide":
					Slider slider=Find<Slider>(arg);
					if(slider==null) Console.WriteLine("no active slider: "+arg);
					else if(w.Length>2 && Number(w[2], out float to)){ slider.value=to; Engine.Frame(); }
					else Console.WriteLine("slide wants NAME VALUE");
					break;
				case "gui":
					string label=line.Trim().Substring(3).Trim();
					GUI.SimulateClick(label);
					Engine.Frame();
					if(!GUI.drawnLabels.Contains(label)) Console.WriteLine("no GUI button: "+label);
					Engine.Frame();	//the redraw after the click, as Unity's repaint
					break;
				case "load":
					if(int.TryParse(arg, out int scene) && scene>=0 && scene<Scenes.Count){ Engine.LoadScene(scene); Engine.Frame(); }
					else Console.WriteLine("no scene "+arg+" (0 menu, 1 Grove, 2 Lava, 3 Ruins, 4 tower test)");
					break;
				case "wait":
					if(Number(arg, out float seconds)) Engine.Run(seconds);
					else Console.WriteLine("wait wants seconds");
					break;
				case "show": Show(); break;
				case "quit": return false;
				default: Console.WriteLine("unknown command: "+w[0]); break;
			}
			return true;
		}

		private static bool Number(string s, out float value){ return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value); }

		/// <summary>The first active object whose path ends with name and that holds a T.</summary>
		public static T Find<T>(string name) where T : Component {
			if(name==string.Empty) return null;
			foreach(GameObject go in Engine.AllObjects()){
				if(!go.activeInHierarchy) continue;
				string path=Engine.Path(go);
				if(path!=name && !path.EndsWith("/"+name)) continue;
				T c=go.GetComponent<T>();
				if(c!=null) return c;
			}
			return null;
		}

		private static void Press(string name){
			Button button=Find<Button>(name);
			if(button==null){ Console.WriteLine("no active button: "+name); return; }
			if(!button.IsInteractable()){ Console.WriteLine(name+" cannot be pressed now"); return; }
			button.onClick.Invoke();
			Engine.Frame();
		}

		/// <summary>Mouse down over world point (x, 0, z) for a frame, then up: a tap.</summary>
		private static void Tap(float x, float z){
			Vector3 screen=Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
			Input.SimulateMouse(screen, true);
			Engine.Frame();
			Input.SimulateMouse(screen, false);
			Engine.Frame();
		}

		/// <summary>The scene index, every active, non-empty Text with its object path, and the GUI buttons drawn in the last frame.</summary>
		private static void Show(){
			Console.WriteLine("scene "+Application.loadedLevel);
			foreach(GameObject go in Engine.AllObjects()){
				if(!go.activeInHierarchy) continue;
				Text text=go.GetComponent<Text>();
				if(text!=null && !string.IsNullOrEmpty(text.text)) Console.WriteLine("  "+Engine.Path(go)+": "+text.text.Replace("\n", " | "));
			}
			foreach(string label in GUI.drawnLabels) Console.WriteLine("  gui "+label);
		}
	}
}
