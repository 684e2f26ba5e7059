/*
 * Reads the damage/armour table from the DamageArmorDB prefab (filled from DamageArmorTable.txt)
 * once and answers the modifier for an armour type hit by a damage type, and a damage type's
 * name. Types: 0 Composite, 1..6 Water, Fire, Nature, Earth, Light, Darkness.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TDTK {
	public class DamageTable {
		private static List<ArmorType> armorTypeList;
		private static List<DamageType> damageTypeList;
		
		private static void Init(){
			if(armorTypeList!=null) return;
			DamageArmorDB db=DamageArmorDB.LoadDB();
			armorTypeList=db.armorTypeList;
			damageTypeList=db.damageTypeList;
		}
		
		/// <summary>
		/// A type outside the table leaves the damage as it is (1).
		/// </summary>
		public static float GetModifier(int armorID=0, int dmgID=0){
			Init();
			if(armorID<0 || armorID>=armorTypeList.Count) return 1;
			List<float> modifiers=armorTypeList[armorID].modifiers;
			if(dmgID<0 || dmgID>=modifiers.Count) return 1;
			return modifiers[dmgID];
		}
		
		public static string GetDamageName(int dmgID){
			Init();
			return (dmgID>=0 && dmgID<damageTypeList.Count) ? damageTypeList[dmgID].name : string.Empty;
		}
	}
}
