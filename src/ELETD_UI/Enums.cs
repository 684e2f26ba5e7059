/*
 * Declares shared enums and UI callback delegates across the global, ELETD_UI, EleTD and TDTK
 * namespaces; nothing here holds logic.
 */
using System;
using UnityEngine;


public enum _Axis { X, Y, Z };
public enum _EleCreepSpecial { None, Healing, Fast, Undead, Regen, Mechanical, Avenger, TimeLapse, Swarm, Image, Bulky };


//UI
namespace ELETD_UI
{
    /// <summary>
    /// A UI callback receives the object that raised it; the input-dependent form also passes the
    /// pointer id.
    /// </summary>
    public delegate void Callback(GameObject uiObj);
    public delegate void CallbackInputDependent(GameObject uiObj, int pointerID);

    public enum _UIMTab { Play1, Play2, Setting, Score, Credit }

}

namespace EleTD
{
    /// <summary>
    /// TowerUtility matches definitions by these values and falls back to Arrow for a type that has
    /// no definition.
    /// </summary>
    public enum _TowerType {
        Arrow,
        Water,
        Fire,
        Nature,
        Earth,
        Light,
        Darkness,
        Cannon,
        Periodic,
        Vapor,
        Well,
        Hydro,
        Ice,
        Poison,
        Flame,
        Blacksmith,
        Electricity,
        Magic,
        Mushroom,
        Life,
        Disease,
        Quark,
        Gunpowder,
        Trickery,
        Impulse,
        Haste,
        Windstorm,
        Erosion,
        Ephemeral,
        Tidal,
        Flooding,
        Polar,
        Muck,
        Hail,
        Quake,
        Nova,
        Jinx,
        Money,
        FlameThrower,
        Runic,
        Incantation,
        Roots,
        Obliteration,
        Laser
    };
    public enum _GameMode { Classic, Express };

    public enum _BaseElement { Water, Fire, Nature, Earth, Light, Darkness };
    public enum _Difficulty {
        Normal,
        Hard,
        VeryHard,
        Insane
    };
}

namespace TDTK
{
    public enum _GameState { Play, Pause, Over };
    public enum _ShootObjectType { Projectile, Missile, Beam, Effect, Ice, Root, WindStorm, Electricity };
    public enum _TargetMode { Hybrid, Air, Ground };
    /// <summary>
    /// IElementTower.TargetPriority reports one of these values for each tower definition.
    /// </summary>
    public enum _TargetPriority { Nearest, Furthest, Weakest, Toughest, First, Last, Random };
}
