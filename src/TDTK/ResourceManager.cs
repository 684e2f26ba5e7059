/*
 * The player's two resources: gold (0) and pure essence (1). Every change raises onRscChangedE
 * with the amount each resource changed by.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TDTK {
	/// <summary>
	/// Holds the amount of each resource in rscList through a static instance set in Awake;
	/// SetResourceVal overwrites, GainResource adds and SpendResource subtracts, each walking all
	/// of rscList and sending one change list of the same length in a single event.
	/// </summary>
	public class ResourceManager : MonoBehaviour {
		public delegate void RscChangedHandler(List<int> changedValueList);
		public static event RscChangedHandler onRscChangedE;
		
		/// <summary>
		/// Entries are read by position, not by ID, so the list order decides which index is gold.
		/// </summary>
		public List<Rsc> rscList=new List<Rsc>{ new Rsc(){ID=0, name="Gold"}, new Rsc(){ID=1, name="Pure Essence"} };
		
		private static ResourceManager instance;
		
		void Awake(){
			instance=this;
		}
		
		public static List<Rsc> GetResourceList(){ return instance.rscList; }
		public static int GetResourceValue(int ID){ return instance.rscList[ID].value; }
		
		public static void SetResourceVal(List<int> valueList){
			List<int> changedList=new List<int>();
			for(int i=0; i<instance.rscList.Count; i++){
				// A shorter valueList keeps the rest: gold 40, essence 5 and {100} give gold 100,
				// essence 5 and changes {60, 0}.
				int value=(i<valueList.Count) ? valueList[i] : instance.rscList[i].value;
				changedList.Add(value-instance.rscList[i].value);
				instance.rscList[i].value=value;
			}
			if(onRscChangedE!=null) onRscChangedE(changedList);
		}
		
		/// <summary>
		/// With useMultiplier, each amount is first scaled by the matching entry of multiplierList
		/// (when one is given).
		/// </summary>
		public static void GainResource(List<int> valueList, List<float> multiplierList=null, bool useMultiplier=false){
			List<int> changedList=new List<int>();
			for(int i=0; i<instance.rscList.Count; i++){
				int value=(i<valueList.Count) ? valueList[i] : 0;
				// 10 scaled by 1.5 gives 15; Mathf.RoundToInt sends halves to the even integer, so
				// 5 scaled by 0.5 gives 2.
				if(useMultiplier && multiplierList!=null && i<multiplierList.Count) value=Mathf.RoundToInt(value*multiplierList[i]);
				changedList.Add(value);
				instance.rscList[i].value+=value;
			}
			if(onRscChangedE!=null) onRscChangedE(changedList);
		}
		
		public static void SpendResource(List<int> costList){
			List<int> changedList=new List<int>();
			for(int i=0; i<instance.rscList.Count; i++){
				int value=(i<costList.Count) ? costList[i] : 0;
				changedList.Add(-value);
				instance.rscList[i].value-=value;
			}
			if(onRscChangedE!=null) onRscChangedE(changedList);
		}
	}
}
