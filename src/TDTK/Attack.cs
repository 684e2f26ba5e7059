/*
 * Computes and reports one tower attack on one target. Process runs once per instance and resolves
 * the source tower. Process_SrcTower then builds the damage from several parts: base unit damage,
 * the tower's own damage method, the blacksmith bonus, the creep's incantation and erosion
 * additions, and finally the armour modifier. It also flags destroy when the result reaches the
 * target's HP. Hit later logs the outcome and fires the effects for each tower type from the
 * destroy flag and damage left by processing, so Process must run before Hit.
 */
using UnityEngine;

using System;

using _TowerType = EleTD._TowerType;


namespace TDTK {
public class AttackInstance{
	
	//instance of attack sent from the tower when tower attack, this class handle the actual damage calcualtions
	public bool 		processed=false;		//if the attack is already processed
	public Unit			srcUnit=null;			//source of attack
	public Unit			tgtUnit=null;			//target of attack
	public UnitTower	srcTower=null;			//source of attack, if source is a type of 'tower'
	
	public ShootObject	shootObj=null;
	
	public bool			isMainTarget=true;		//false for the rest of pierce target after the main target
	
	public Vector3		impactPoint;
	
	public bool 		missed=false;
	public bool 		critical=false;
	public bool 		destroy=false;
	public float 		damage=0;

	string red="<color=#c80000ff>";
	string grey="<color=#808080ff>";
	string endCol="</color>";

	int attackCount=0;
	
	public int GetAttackCount(){ return attackCount; }
	
	
	public void Process(){
		// The processed flag turns repeat calls into no-ops, so damage and the Light and Quark
		// stack counters are applied once per attack.
		if(processed) return;
		processed=true;

		srcTower=srcUnit.GetUnitTower();
		// Sources that are not towers get no damage computed, leaving damage at 0 and destroy
		// false.
		if(srcTower!=null) Process_SrcTower();
	}
	
	public void Process_SrcTower(float dmgMultiplier=1){		//processing from the source tower's attack
		attackCount=srcTower.GetAttackCounter();
		damage=srcUnit.GetDamage();
		
		//accumulated damage from blacksmith
		float blacksmithDmg=0;
		// The blacksmith bonus is taken from base damage before the tower's damage method changes
		// it, e.g. base 100 with multiplier 0.5 gives 50 extra.
		if(srcTower.blacksmithBuff>0 && srcTower.blacksmithBuffMultiplier>0){
			blacksmithDmg=damage*srcTower.blacksmithBuffMultiplier;
		}

		// The creep's additions are also derived from base damage, not from the tower-modified
		// value.
		float IncantationDamageAddition = tgtUnit.GetUnitCreep().GetIncantationDamageAddition(damage);
		float ErosionDamageAddition = tgtUnit.GetUnitCreep().GetErosionDamageAddition(damage);
		
		Assets.TowerDefinitions.Attack attackDes = new Assets.TowerDefinitions.Attack(){
			SourceTower = srcTower,
			SourceUnit = srcUnit,
			TargetUnit = tgtUnit,
			Shoot = shootObj,
			AttackCount = attackCount,
		};
		// Light and Quark towers apply their damage method and grow their stack only when hitting
		// the same target as last time; switching targets resets the stack and this hit keeps raw
		// base damage.
		if (srcTower.type== _TowerType.Light){
			if (this.srcTower.lastTargetAttacked==this.tgtUnit){
				damage = srcTower.DamageMethod(damage, attackDes);
				this.srcTower.IncreaseLight();
			}
			else{
				srcTower.ResetLight();
			}
		}
		else if (srcTower.type== _TowerType.Quark)
		{
			if (this.srcTower.lastTargetAttacked == this.tgtUnit)
			{
				damage = srcTower.DamageMethod(damage, attackDes);
				this.srcTower.IncreaseQuark();
			}
			else
			{
				srcTower.ResetQuark();
			}
		}
		else{
			damage = srcTower.DamageMethod(damage, attackDes);
		}

		// damage calc.
		if (this.srcTower.type != _TowerType.Blacksmith
			&& this.srcTower.type != _TowerType.Well
			&& this.srcTower.type != _TowerType.Trickery)
		{
			// Blacksmith, Well and Trickery towers never get the blacksmith bonus.
			damage += blacksmithDmg;
		}

		damage += IncantationDamageAddition + ErosionDamageAddition;
		// The armour modifier scales the whole sum including bonuses, e.g. 150 damage with
		// modifier 0.5 becomes 75.
		float modifier=DamageTable.GetModifier(tgtUnit.armorType, srcUnit.damageType);
		damage=damage*modifier;
		// Destroy is predicted from damage versus current HP and HP is not reduced here; a Money
		// tower's kill reward triggers at this point, before Hit runs.
		if (damage >= this.tgtUnit.HP)
		{
			destroy = true;
			if (this.srcTower.type == _TowerType.Money) { EleTowerMechanicManager.MoneyTowerKill(this.srcTower, Vector3.zero, this.tgtUnit.GetUnitCreep()); }
			return;
		}
	}

	public void HitMissed(){
		if(!EleTD.EleMode.InDevMode()) return;
		string dmgTypeText="(" + DamageTable.GetDamageName(srcUnit.damageType) + ")";
		UILog.Show(grey+srcUnit.unitName+dmgTypeText+" attacks "+tgtUnit.unitName+" and missed. "+endCol);
	}

	public void HitDead()
	{
		if (!EleTD.EleMode.InDevMode()) return;
		string dmgTypeText = "(" + DamageTable.GetDamageName(srcUnit.damageType) + ")";
		UILog.Show(grey + srcUnit.unitName + dmgTypeText + " attacks " + tgtUnit.unitName + " for " + damage + ". Target already dead." + endCol);
	}

	public void HitInvincible(){
		if(!EleTD.EleMode.InDevMode()) return;
		
		if (srcUnit == null) return;
		if (tgtUnit == null) return;
		string dmgTypeText="(" + DamageTable.GetDamageName(srcUnit.damageType) + ")";
		UILog.Show(grey+srcUnit.unitName+dmgTypeText+" attacks "+tgtUnit.unitName+" for "+damage+". Target is invincible." + endCol);
	}

	public void Hit(){
		string destroyStr=destroy ? red+"target is destroyed."+endCol : string.Empty;
		// The combat log here is not limited to dev mode, unlike the other Hit variants.
		if (srcTower != null && tgtUnit != null)
		{
			string dmgTypeText = "(" + DamageTable.GetDamageName(srcUnit.damageType) + ")";
			UILog.Show(srcUnit.unitName + " - lvl"+ srcUnit.GetLevel() +" " + dmgTypeText + " attacks " + tgtUnit.unitName + " for " + damage + ". " + destroyStr);

			UnitCreep targetCreep = tgtUnit.GetUnitCreep();
			_TowerType TowerType = srcTower.type;
			if (targetCreep != null)
			{
				// Life, Money and Darkness effects fire only on a kill; on survivors FlameThrower
				// always debuffs and Muck does so on about one hit in three.
				if (destroy)
				{
					if (TowerType == _TowerType.Life) { EleTowerMechanicManager.LifeTowerKill(this.srcTower, impactPoint); }
					if (TowerType == _TowerType.Money) { EleTowerMechanicManager.MoneyTowerHit(this.srcTower, impactPoint, targetCreep); }
					if (TowerType == _TowerType.Darkness) { EleTowerMechanicManager.DarknessTowerHit(this.srcTower, impactPoint, targetCreep, damage); }
				}
				else
				{
					if (TowerType == _TowerType.FlameThrower) { targetCreep.ApplyFlameThrowerBuff(srcTower); }
					if (TowerType == _TowerType.Muck && UnityEngine.Random.value < 0.33f) { targetCreep.ApplyMuckBuff(srcTower); }
				}
				// The effects below fire whether or not the target died; Fire and off-cooldown
				// Runic trigger only on the main target, not on pierce targets.
				if(TowerType == _TowerType.Fire && isMainTarget) { EleTowerMechanicManager.FireTowerHit(this.srcTower, impactPoint, targetCreep); }
				if (TowerType == _TowerType.Quake) { EleTowerMechanicManager.QuakeTowerHit(this.srcTower, impactPoint); }
				if (TowerType == _TowerType.Runic && !srcTower.IsRunicOnCD() && isMainTarget) { EleTowerMechanicManager.RunicTowerHit(this.srcTower, impactPoint, targetCreep); }
				if(TowerType == _TowerType.Hydro) { targetCreep.ApplyHydroBuff(srcTower); }
				if (TowerType == _TowerType.Flooding) { EleTowerMechanicManager.FloodingTowerHit(this.srcTower, impactPoint); }
				if (TowerType == _TowerType.Erosion) {
						// The sound plays once per attack, but every pierced creep gets the
						// erosion debuff.
						if(isMainTarget) { AudioManager.PlaySound(srcTower.AbilitySound); }
						targetCreep.ApplyErosionBuff(this.srcTower); 
				}
				if (TowerType == _TowerType.Jinx) { EleTowerMechanicManager.JinxTowerHit(this.srcTower, impactPoint); }
				if (TowerType == _TowerType.Flame) { EleTowerMechanicManager.FlameTowerHit(this.srcTower, impactPoint, targetCreep); }
			}
			
		}
	}
	
	
	/// <summary>
	/// shootObj, isMainTarget, impactPoint and attackCount are not copied and revert to their
	/// defaults in the clone.
	/// </summary>
	public AttackInstance Clone(){
		AttackInstance inst=new AttackInstance();
		
		inst.processed=processed;
		inst.srcUnit=srcUnit;
		inst.tgtUnit=tgtUnit;
		inst.srcTower=srcTower;
		inst.missed=missed;
		inst.critical=critical;
		inst.destroy=destroy;
		inst.damage=damage;
		
		return inst;
	}
	
}


//for critical
[Serializable]
public class Critical{
	public float    chance;
	public float dmgMultiplier; 	//damage multiplier for critical	

	public Critical(){}
	
	/// <summary>
	/// Returns a separate copy, so editing one copy's values leaves the other unchanged.
	/// </summary>
	public Critical Clone(){
		Critical v=new Critical();
		v.chance=chance;
		v.dmgMultiplier=dmgMultiplier;
		return v;
	}
}

	}// end of namespace
