/*
 * The layers that creeps, towers and build platforms sit on, for raycasts and overlap queries.
 * The numbers are chosen: any three free user layers would do.
 */
using UnityEngine;

namespace TDTK {
	public class LayerManager {
		private const int layerCreep=8;		//chosen
		private const int layerTower=9;		//chosen
		private const int layerPlatform=10;	//chosen
		
		public static int LayerCreep(){ return layerCreep; }
		public static int LayerTower(){ return layerTower; }
		public static int LayerPlatform(){ return layerPlatform; }
	}
}
