/*
 * Defines the serializable data types shared across the game: a base with ID, icon and name, a
 * resource that adds an amount, and damage and armor types that add a description, with armor also
 * holding a list of float modifiers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TDTK {
	//global
			
	[System.Serializable]
	public class TDTKItem {
		public int ID=0;
		public Sprite icon=null;
		public string name=string.Empty;
	}

	[System.Serializable]
	public class Rsc : TDTKItem {
		public int value=0;
		
		public Rsc() {}
		/// <summary>
		/// Copies all four fields into a new instance; the icon reference is shared, not
		/// duplicated.
		/// </summary>
		public Rsc Clone(){
			return new Rsc(){ID=this.ID, name=this.name, icon=this.icon, value=this.value};
		}
		
		/// <summary>
		/// Compares ID, name and icon but not value, so two amounts of the same resource match.
		/// </summary>
		public bool IsMatch(Rsc rsc){
			if(rsc.ID != this.ID)
			return false;
			if(rsc.name != this.name){
				return false;
			}
			if(rsc.icon!=this.icon)return false;
			return true;
		}
	}

    [System.Serializable]
    public class DAType : TDTKItem{
        public string desp = string.Empty;
	}

    [System.Serializable]
    public class DamageType : DAType{ }
    [System.Serializable]
    public class ArmorType : DAType{
        public List<float> modifiers = new List<float>();
	}






}
