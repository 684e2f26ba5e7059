/*
 * The route creeps walk: the waypoints in order. A looping path sends a creep that reaches the last
 * waypoint back to the loop point (UnitCreep.ReachDestination), costing the player life each time.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TDTK {
	public class PathTD : MonoBehaviour {
		public List<Transform> wpList=new List<Transform>();
		
		public bool loop=true;
		public int loopPoint=0;
		
		/// <summary>
		/// An index past either end gives the nearest end waypoint.
		/// </summary>
		public Vector3 GetWPPos(int idx){
			return wpList[Mathf.Clamp(idx, 0, wpList.Count-1)].position;
		}
		
		public int GetPathWPCount(){ return wpList.Count; }
		
		public int GetLoopPoint(){ return loopPoint; }
	}
}
