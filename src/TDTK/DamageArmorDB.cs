/*
 * Holds the armour and damage type lists on a prefab; LoadDB fetches that component from the
 * prefab in Resources.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TDTK {
public class DamageArmorDB : MonoBehaviour{
	
	public List<ArmorType>	armorTypeList=new List<ArmorType>();
	public List<DamageType>	damageTypeList=new List<DamageType>();

	public static DamageArmorDB LoadDB(){
		GameObject dbObj=Resources.Load("DB_ELETD/DamageArmorDB", typeof(GameObject)) as GameObject;
		return dbObj.GetComponent<DamageArmorDB>();
	}
}

}
