/*
 * Holds the tower effect prefabs that UnitCreep and UnitTower spawn through the object pool; the
 * scene fills the fields. The Blacksmith, Well and Trickery effects carry a BuffEffectTracker, the
 * Flame effect an EleFlameDebuffEffect.
 */
using UnityEngine;

namespace EleTD{
/// <summary>
/// Awake stores this component in the static instance, and each static getter returns the matching
/// inspector field through it, so code anywhere can fetch an effect prefab without a reference to
/// the scene object. The getters work only after Awake has run in a loaded scene; before that,
/// instance is null and any call throws.
/// </summary>
public class EleTowerEffect : MonoBehaviour {
	
	public GameObject effFlameThrower;
	public GameObject effFlame;
	public GameObject effJinx;
	public GameObject effPolar;
	public GameObject effRootBuff;
	public GameObject effErosion;
	public GameObject effIncantation;
	public GameObject effMuckBuff;
	public GameObject effNovaBuff;
	public GameObject effWindstormBuff;
	public GameObject effHydro;
	public GameObject effHydroExplode;
	public GameObject effHail;
	public GameObject effTrickery;
	public GameObject effBlacksmith;
	public GameObject effWell;
	
	/// <summary>
	/// Each Awake overwrites it, so with two such components in a scene the one that woke last
	/// answers.
	/// </summary>
	private static EleTowerEffect instance;
	
	void Awake(){
		instance=this;
	}
	
	/// <summary>
	/// A field left empty in the inspector comes back as null, and nothing here checks for that.
	/// </summary>
	public static GameObject GetEffFlameThrower(){ return instance.effFlameThrower; }
	public static GameObject GetEffFlame(){ return instance.effFlame; }
	public static GameObject GetEffJinx(){ return instance.effJinx; }
	public static GameObject GetEffPolar(){ return instance.effPolar; }
	public static GameObject GetEffRootBuff(){ return instance.effRootBuff; }
	public static GameObject GetEffErosion(){ return instance.effErosion; }
	public static GameObject GetEffIncantation(){ return instance.effIncantation; }
	public static GameObject GetEffMuckBuff(){ return instance.effMuckBuff; }
	public static GameObject GetEffNovaBuff(){ return instance.effNovaBuff; }
	public static GameObject GetEffWindstormBuff(){ return instance.effWindstormBuff; }
	public static GameObject GetEffHydro(){ return instance.effHydro; }
	public static GameObject GetEffHydroExplode(){ return instance.effHydroExplode; }
	public static GameObject GetEffHail(){ return instance.effHail; }
	public static GameObject GetEffTrickery(){ return instance.effTrickery; }
	public static GameObject GetEffBlacksmith(){ return instance.effBlacksmith; }
	public static GameObject GetEffWell(){ return instance.effWell; }
}}
