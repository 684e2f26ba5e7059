/*
 * Reuses copies of prefabs instead of creating and destroying them. New makes inactive copies in
 * advance; Spawn hands out an inactive copy of the prefab (making one when none is free), placed
 * and activated, and when given seconds takes it back after that long; Unspawn deactivates a
 * pooled copy so it can be handed out again, and destroys an object that no pool made.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TDTK {
	public class ObjectPoolManager : MonoBehaviour {
		private static ObjectPoolManager instance;
		
		private Dictionary<GameObject, List<GameObject>> poolList=new Dictionary<GameObject, List<GameObject>>();
		private Dictionary<GameObject, int> spawnCount=new Dictionary<GameObject, int>();	//copy -> times spawned, so a timed Unspawn spares a later spawn
		
		void Awake(){
			instance=this;
		}
		
		public static void New(GameObject prefab, int count=1){
			if(prefab==null) return;
			for(int i=0; i<count; i++) instance.AddCopy(prefab).SetActive(false);
		}
		
		private GameObject AddCopy(GameObject prefab){
			if(!poolList.ContainsKey(prefab)) poolList.Add(prefab, new List<GameObject>());
			GameObject obj=Instantiate(prefab);
			poolList[prefab].Add(obj);
			spawnCount.Add(obj, 0);
			return obj;
		}
		
		public static Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, float duration=-1){
			return Spawn(prefab.gameObject, pos, rot, duration).transform;
		}
		public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot, float duration=-1){
			return instance._Spawn(prefab, pos, rot, duration);
		}
		private GameObject _Spawn(GameObject prefab, Vector3 pos, Quaternion rot, float duration){
			GameObject obj=null;
			if(poolList.ContainsKey(prefab)){
				List<GameObject> list=poolList[prefab];
				list.RemoveAll(x => x==null);
				for(int i=0; i<list.Count; i++){
					if(!list[i].activeSelf){ obj=list[i]; break; }
				}
			}
			if(obj==null) obj=AddCopy(prefab);
			
			obj.transform.position=pos;
			obj.transform.rotation=rot;
			obj.SetActive(true);
			
			spawnCount[obj]+=1;
			if(duration>=0) StartCoroutine(UnspawnRoutine(obj, spawnCount[obj], duration));
			return obj;
		}
		private IEnumerator UnspawnRoutine(GameObject obj, int count, float duration){
			yield return new WaitForSeconds(duration);
			if(obj!=null && spawnCount[obj]==count) Unspawn(obj);
		}
		
		public static void Unspawn(Transform objT){ Unspawn(objT.gameObject); }
		public static void Unspawn(GameObject obj){
			if(obj==null) return;
			if(instance!=null && instance.spawnCount.ContainsKey(obj)) obj.SetActive(false);
			else Destroy(obj);
		}
	}
}
