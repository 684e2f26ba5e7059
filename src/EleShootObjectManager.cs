/*
 * Supplies the projectile prefab a tower fires, chosen by damage type and by whether the attack
 * splashes. In Awake, each plain shoot object is copied, and the copy's hitEffect is set to the
 * matching splash effect. The copies are then deactivated, and pools of five are registered for
 * every projectile and splash effect. One frame later, the copies are parented under this object.
 * Callers use the static lookups. These read the singleton, so they only work after Awake has run.
 */
using System.Collections;
using System.Collections.Generic;
using TDTK;
using UnityEngine;

public class EleShootObjectManager : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake. Every static accessor below dereferences it, so calling one before
    /// Awake throws a NullReferenceException.
    /// </summary>
    public static EleShootObjectManager instance;

    ///composite Normal type creep shootobject and hit/splash effect
    [Header("Composite Shoot Object")]
    public ShootObject compositeSO;
    /// <summary>
    /// _GetElementalComposite returns these six for dmgType 1 to 6, in this order. It returns their
    /// splash copies when splash is above zero.
    /// </summary>
    public ShootObject compositeSOW;
    public ShootObject compositeSOF;
    public ShootObject compositeSON;
    public ShootObject compositeSOE;
    public ShootObject compositeSOL;
    public ShootObject compositeSOD;


    ///elemental/periodic creep shootobject anad hit/splash effect
    [Header("Elemental Shoot Object")]
    public ShootObject periodicSO;
    /// <summary>
    /// _SetupShootObject returns these six for dmgType 1 to 6, in this order. periodicSO is pooled
    /// and copied but is never returned by either lookup.
    /// </summary>
    public ShootObject waterSO;
    public ShootObject fireSO;
    public ShootObject natureSO;
    public ShootObject earthSO;
    public ShootObject lightSO;
    public ShootObject darkSO;

    [Header("Composite Splash (AOE) Effect")]
    public GameObject compositeSE;
    public GameObject compositeSEW;
    public GameObject compositeSEF;
    public GameObject compositeSEN;
    public GameObject compositeSEE;
    public GameObject compositeSEL;
    public GameObject compositeSED;

    [Header("Elemental Splash (AOE) Effect")]
    public GameObject periodicSE;
    public GameObject waterSE;
    public GameObject fireSE;
    public GameObject natureSE;
    public GameObject earthSE;
    public GameObject lightSE;
    public GameObject darkSE;

    /// <summary>
    /// Hidden from the inspector because Awake overwrites them with runtime copies. Values set in
    /// the editor would be replaced.
    /// </summary>
    [HideInInspector][Header("Shoot Object with Splash Effect")]
    public ShootObject compositeSOSE;
    [HideInInspector]
    public ShootObject compositeSOSEW;
    [HideInInspector]
    public ShootObject compositeSOSEF;
    [HideInInspector]
    public ShootObject compositeSOSEN;
    [HideInInspector]
    public ShootObject compositeSOSEE;
    [HideInInspector]
    public ShootObject compositeSOSEL;
    [HideInInspector]
    public ShootObject compositeSOSED;

    [HideInInspector]
    public ShootObject periodicSOSE;
    [HideInInspector]
    public ShootObject waterSOSE;
    [HideInInspector]
    public ShootObject fireSOSE;
    [HideInInspector]
    public ShootObject natureSOSE;
    [HideInInspector]
    public ShootObject earthSOSE;
    [HideInInspector]
    public ShootObject lightSOSE;
    [HideInInspector]
    public ShootObject darkSOSE;

    /// <summary>
    /// Returns the earth splash effect directly rather than a shoot object. It reads the singleton,
    /// so it needs Awake to have run first.
    /// </summary>
    public static GameObject GetEarthSplashEffect()
    {
        return instance.earthSE;
    }

    /// <summary>
    /// Registers 42 pools of five: 28 shoot objects and 14 splash effects. The shoot-object fields
    /// are dereferenced through .gameObject, so an unassigned one throws here.
    /// </summary>
    void InitiateObjectPool()
    {
        ObjectPoolManager.New(compositeSO.gameObject, 5);
        ObjectPoolManager.New(compositeSOW.gameObject, 5);
        ObjectPoolManager.New(compositeSOF.gameObject, 5);
        ObjectPoolManager.New(compositeSON.gameObject, 5);
        ObjectPoolManager.New(compositeSOE.gameObject, 5);
        ObjectPoolManager.New(compositeSOL.gameObject, 5);
        ObjectPoolManager.New(compositeSOD.gameObject, 5);

        ObjectPoolManager.New(periodicSO.gameObject, 5);
        ObjectPoolManager.New(waterSO.gameObject, 5);
        ObjectPoolManager.New(fireSO.gameObject, 5);
        ObjectPoolManager.New(natureSO.gameObject, 5);
        ObjectPoolManager.New(earthSO.gameObject, 5);
        ObjectPoolManager.New(lightSO.gameObject, 5);
        ObjectPoolManager.New(darkSO.gameObject, 5);

        ObjectPoolManager.New(compositeSOSE.gameObject, 5);
        ObjectPoolManager.New(compositeSOSEW.gameObject, 5);
        ObjectPoolManager.New(compositeSOSEF.gameObject, 5);
        ObjectPoolManager.New(compositeSOSEN.gameObject, 5);
        ObjectPoolManager.New(compositeSOSEE.gameObject, 5);
        ObjectPoolManager.New(compositeSOSEL.gameObject, 5);
        ObjectPoolManager.New(compositeSOSED.gameObject, 5);

        ObjectPoolManager.New(periodicSOSE.gameObject, 5);
        ObjectPoolManager.New(waterSOSE.gameObject, 5);
        ObjectPoolManager.New(fireSOSE.gameObject, 5);
        ObjectPoolManager.New(natureSOSE.gameObject, 5);
        ObjectPoolManager.New(earthSOSE.gameObject, 5);
        ObjectPoolManager.New(lightSOSE.gameObject, 5);
        ObjectPoolManager.New(darkSOSE.gameObject, 5);

        ObjectPoolManager.New(compositeSE, 5);
        ObjectPoolManager.New(compositeSEW, 5);
        ObjectPoolManager.New(compositeSEF, 5);
        ObjectPoolManager.New(compositeSEN, 5);
        ObjectPoolManager.New(compositeSEE, 5);
        ObjectPoolManager.New(compositeSEL, 5);
        ObjectPoolManager.New(compositeSED, 5);

        ObjectPoolManager.New(periodicSE, 5);
        ObjectPoolManager.New(waterSE, 5);
        ObjectPoolManager.New(fireSE, 5);
        ObjectPoolManager.New(natureSE, 5);
        ObjectPoolManager.New(earthSE, 5);
        ObjectPoolManager.New(lightSE, 5);
        ObjectPoolManager.New(darkSE, 5);
    }

    /// <summary>
    /// Sets the singleton first so that anything reached during setup can already use it. Then it
    /// builds the splash copies, pools everything, and defers the reparenting.
    /// </summary>
    void Awake()
    {
        instance = this;
        ///SHOOT OBJECT PREP

        //normal type
        GameObject tempObj = null;
        // The copies are spawned at this far-off point and then deactivated, so they never show up
        // in the play area while acting as pool templates.
        Vector3 away = new Vector3(0, 99999, 0);
        // Instantiating gives a separate object, so setting hitEffect below changes only the copy.
        // The prefab in compositeSO keeps its own hit effect for non-splash shots.
        tempObj = Instantiate(compositeSO.gameObject, away, Quaternion.identity);
        compositeSOSE = tempObj.GetComponent<ShootObject>();
        compositeSOSE.hitEffect = compositeSE;
        // Deactivated so the template itself never flies or collides. Pools are built from it only
        // as a source object.
        tempObj.SetActive(false);

        tempObj = Instantiate(compositeSOW.gameObject, away, Quaternion.identity);
        compositeSOSEW = tempObj.GetComponent<ShootObject>();
        compositeSOSEW.hitEffect = compositeSEW;
        tempObj.SetActive(false);

        tempObj = Instantiate(compositeSOF.gameObject, away, Quaternion.identity);
        compositeSOSEF = tempObj.GetComponent<ShootObject>();
        compositeSOSEF.hitEffect = compositeSEF;
        tempObj.SetActive(false);

        tempObj = Instantiate(compositeSON.gameObject, away, Quaternion.identity);
        compositeSOSEN = tempObj.GetComponent<ShootObject>();
        compositeSOSEN.hitEffect = compositeSEN;
        tempObj.SetActive(false);

        tempObj = Instantiate(compositeSOE.gameObject, away, Quaternion.identity);
        compositeSOSEE = tempObj.GetComponent<ShootObject>();
        compositeSOSEE.hitEffect = compositeSEE;
        tempObj.SetActive(false);

        tempObj = Instantiate(compositeSOL.gameObject, away, Quaternion.identity);
        compositeSOSEL = tempObj.GetComponent<ShootObject>();
        compositeSOSEL.hitEffect = compositeSEL;
        tempObj.SetActive(false);

        tempObj = Instantiate(compositeSOD.gameObject, away, Quaternion.identity);
        compositeSOSED = tempObj.GetComponent<ShootObject>();
        compositeSOSED.hitEffect = compositeSED;
        tempObj.SetActive(false);

        //periodic type

        tempObj = Instantiate(periodicSO.gameObject, away, Quaternion.identity);
        periodicSOSE = tempObj.GetComponent<ShootObject>();
        periodicSOSE.hitEffect = periodicSE;
        tempObj.SetActive(false);

        tempObj = Instantiate(waterSO.gameObject, away, Quaternion.identity);
        waterSOSE = tempObj.GetComponent<ShootObject>();
        waterSOSE.hitEffect = waterSE;
        tempObj.SetActive(false);

        tempObj = Instantiate(fireSO.gameObject, away, Quaternion.identity);
        fireSOSE = tempObj.GetComponent<ShootObject>();
        fireSOSE.hitEffect = fireSE;
        tempObj.SetActive(false);

        tempObj = Instantiate(natureSO.gameObject, away, Quaternion.identity);
        natureSOSE = tempObj.GetComponent<ShootObject>();
        natureSOSE.hitEffect = natureSE;
        tempObj.SetActive(false);

        tempObj = Instantiate(earthSO.gameObject, away, Quaternion.identity);
        earthSOSE = tempObj.GetComponent<ShootObject>();
        earthSOSE.hitEffect = earthSE;
        tempObj.SetActive(false);

        tempObj = Instantiate(lightSO.gameObject, away, Quaternion.identity);
        lightSOSE = tempObj.GetComponent<ShootObject>();
        lightSOSE.hitEffect = lightSE;
        tempObj.SetActive(false);

        tempObj = Instantiate(darkSO.gameObject, away, Quaternion.identity);
        darkSOSE = tempObj.GetComponent<ShootObject>();
        darkSOSE.hitEffect = darkSE;
        tempObj.SetActive(false);

        // Must run after all copies exist, because the pool calls read the SOSE fields that were
        // just assigned.
        InitiateObjectPool();

        // Reparenting is pushed to a coroutine so that it happens only after the pools have been
        // created in this frame.
        StartCoroutine(DeactivateRef());
    }

    IEnumerator DeactivateRef()
    {
        // Waits one frame before moving the templates. Once they are children of this object, they
        // share its lifetime and hierarchy.
        yield return null;
        ///Move all reference to under this parent object
        ///After initing object pool from SO reference, we move these out from scene

        //elemental
        compositeSOSE.transform.parent = this.transform;
        waterSOSE.transform.parent = this.transform;
        fireSOSE.transform.parent = this.transform;
        natureSOSE.transform.parent = this.transform;
        earthSOSE.transform.parent = this.transform;
        lightSOSE.transform.parent = this.transform;
        darkSOSE.transform.parent = this.transform;

        //periodic
        periodicSOSE.transform.parent = this.transform;

        //composite
        compositeSOSE.transform.parent = this.transform;
        compositeSOSEW.transform.parent = this.transform;
        compositeSOSEF.transform.parent = this.transform;
        compositeSOSEN.transform.parent = this.transform;
        compositeSOSEE.transform.parent = this.transform;
        compositeSOSEL.transform.parent = this.transform;
        compositeSOSED.transform.parent = this.transform;
    }

    /// <summary>
    /// Static entry point. It forwards to the instance method through the singleton.
    /// </summary>
    public static ShootObject SetupShootObject(int dmgType, float splash=0)
    {
        return instance._SetupShootObject(dmgType, splash);
    }
    /// <summary>
    /// Maps dmgType to a shoot object: 0 is composite, and 1 to 6 are water, fire, nature, earth,
    /// light and dark. For example, (2, 1.5f) returns fireSOSE, and (2, 0) returns fireSO.
    /// </summary>
    public ShootObject _SetupShootObject(int dmgType, float splash=0)
    {
        //Composite
        if (dmgType == 0)
        {
            // A splash of zero, which is the default, or a negative splash picks the plain
            // projectile. Only a positive value picks the copy carrying a splash hit effect.
            if (splash <= 0)
                return compositeSO;
            else
                return compositeSOSE;
        }

        //water
        if (dmgType == 1)
        {
            if (splash <= 0)
                return waterSO;
            else
                return waterSOSE;
        }

        //fire
        if (dmgType == 2)
        {
            if (splash <= 0)
                return fireSO;
            else
                return fireSOSE;
        }

        //nature
        if (dmgType == 3)
        {
            if (splash <= 0)
                return natureSO;
            else
                return natureSOSE;
        }

        //earth
        if (dmgType == 4)
        {
            if (splash <= 0)
                return earthSO;
            else
                return earthSOSE;
        }

        //light
        if (dmgType == 5)
        {
            if (splash <= 0)
                return lightSO;
            else
                return lightSOSE;
        }

        //dark
        if (dmgType == 6)
        {
            if (splash <= 0)
                return darkSO;
            else
                return darkSOSE;
        }
        // Any dmgType outside 0 to 6 falls back to the plain composite projectile, even when
        // splash is positive.
        return compositeSO;
    }

    /// <summary>
    /// Always returns the splash-carrying periodic copy. There is no non-splash periodic variant
    /// lookup.
    /// </summary>
    public static ShootObject GetPeriodicShootObject()
    {
        return instance.periodicSOSE;
    }

    public static ShootObject GetElementalComposite(int dmgType, float splash=0)
    {
        return instance._GetElementalComposite(dmgType, splash);
    }
    /// <summary>
    /// Same mapping as _SetupShootObject but over the composite-colour variants. dmgType 0 has no
    /// branch here and reaches the fallback below.
    /// </summary>
    public ShootObject _GetElementalComposite(int dmgType, float splash=0)
    {
        //water
        if (dmgType == 1)
        {
            if (splash <= 0)
                return compositeSOW;
            else
                return compositeSOSEW;
        }

        //fire
        if (dmgType == 2)
        {
            if (splash <= 0)
                return compositeSOF;
            else
                return compositeSOSEF;
        }

        //nature
        if (dmgType == 3)
        {
            if (splash <= 0)
                return compositeSON;
            else
                return compositeSOSEN;
        }

        //earth
        if (dmgType == 4)
        {
            if (splash <= 0)
                return compositeSOE;
            else
                return compositeSOSEE;
        }

        //light
        if (dmgType == 5)
        {
            if (splash <= 0)
                return compositeSOL;
            else
                return compositeSOSEL;
        }

        //dark
        if (dmgType == 6)
        {
            if (splash <= 0)
                return compositeSOD;
            else
                return compositeSOSED;
        }
        // dmgType 0 or any unknown value returns the plain composite projectile, whatever the
        // splash value.
        return compositeSO;
    }
}
