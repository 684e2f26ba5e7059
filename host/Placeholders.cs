/*
 * The host's blank placeholders: the objects that stood in the game's scenes and prefabs, with no
 * art. Each is named after the field it fills, so a scene reads as Canvas/UIHUD/butSpawn.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using ELETD_UI;

namespace Host {
	public static class Placeholders {
		/// <summary>A scene's top object. Scripts added while a scene is built wake once it is complete, with every field set.</summary>
		public static GameObject Root(string name, params Type[] components){ return Child(name, null, components); }

		public static GameObject Child(string name, Transform parent, params Type[] components){
			var go=new GameObject(name);
			go.transform.SetParent(parent, false);
			foreach(Type t in components) go.AddComponent(t);
			return go;
		}
		public static T Add<T>(string name, Transform parent) where T : Component { return Child(name, parent).AddComponent<T>(); }

		/// <summary>A UI panel: a child holding the script and a RectTransform.</summary>
		public static T Panel<T>(Transform parent) where T : Component {
			GameObject go=Child(typeof(T).Name, parent, typeof(RectTransform));
			return Fill(go.AddComponent<T>());
		}

		/// <summary>A button as the UI builds one: root with Image and Button, and the parts UIButton.Init finds by name; its label reads its name.</summary>
		public static GameObject ButtonObj(string name, Transform parent){
			GameObject go=Child(name, parent, typeof(RectTransform), typeof(Image), typeof(Button));
			Child("Text", go.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>().text=name;
			Child("TextAlt", go.transform, typeof(RectTransform), typeof(Text));
			Child("Icon", go.transform, typeof(RectTransform), typeof(Image));
			Child("Highlight", go.transform, typeof(RectTransform), typeof(Image));
			return go;
		}
		public static UIButton NewButton(string name, Transform parent){ return new UIButton{ rootObj=ButtonObj(name, parent) }; }

		public static Sprite NewSprite(string name){ var s=new Sprite(); s.name=name; return s; }
		public static AudioClip NewClip(string name){ var c=new AudioClip(); c.name=name; return c; }

		/// <summary>
		/// Fills every public field that a scene sets and that is still empty: objects, transforms, UI
		/// parts, sprites, sound clips and UIButton/UIObject, each a child named after the field; an empty list gets one.
		/// </summary>
		public static T Fill<T>(T component) where T : Component {
			foreach(FieldInfo f in component.GetType().GetFields(BindingFlags.Public|BindingFlags.Instance)){
				if(f.IsDefined(typeof(HideInInspector), true) || f.DeclaringType.Assembly==typeof(GameObject).Assembly) continue;
				object value=f.GetValue(component);
				if(value is IList list && f.FieldType.IsGenericType){
					if(list.Count>0) continue;
					object item=Make(f.FieldType.GetGenericArguments()[0], f.Name, component.transform);
					if(item!=null) list.Add(item);
				}
				else if(value==null || (value is UnityEngine.Object obj && obj==null)){
					object made=Make(f.FieldType, f.Name, component.transform);
					if(made!=null) f.SetValue(component, made);
				}
			}
			return component;
		}

		private static readonly Type[] uiParts={ typeof(Text), typeof(Image), typeof(Slider), typeof(InputField), typeof(CanvasGroup) };

		private static object Make(Type type, string name, Transform parent){
			if(type==typeof(GameObject)) return Child(name, parent, typeof(RectTransform));
			if(type==typeof(Transform) || type==typeof(RectTransform)) return Child(name, parent, typeof(RectTransform)).GetComponent<RectTransform>();
			if(type==typeof(Sprite)) return NewSprite(name);
			if(type==typeof(AudioClip)) return NewClip(name);
			if(type==typeof(UIButton)) return NewButton(name, parent);
			if(type==typeof(UIObject)) return new UIObject{ rootObj=ButtonObj(name, parent) };
			if(Array.IndexOf(uiParts, type)>=0) return Child(name, parent, typeof(RectTransform)).AddComponent(type);
			return null;
		}
	}
}
