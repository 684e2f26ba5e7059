/*
 * The game's scenes and prefabs as the host builds them in place of Unity's: blank placeholders
 * with every field the scripts read wired as the scenes wired them. Scenes: 0 the main menu, 1..3
 * the maps Grove, Lava and Ruins, 4 the tower test. Prefabs sit under an inactive root kept
 * between scenes, so they never wake; Instantiate makes live copies of them.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TDTK;
using EleTD;
using ELETD_UI;
using static Host.Placeholders;

namespace Host {
	public static class Scenes {
		/// <summary>
		/// Commands.Execute accepts a load index only when it is below this count, so it has to
		/// match the five RegisterScene calls in Register.
		/// </summary>
		public const int Count=5;

		/// <summary>
		/// Each map's path (a creep at its end goes back to its start, PathTD loops) and its build
		/// platforms (x, z, width, depth), in world units; chosen.
		/// </summary>
		private static readonly float[][] paths={
			new float[]{ -20,11, 20,11, 20,4, -20,4, -20,-4, 20,-4, 20,-11, -20,-11 },
			new float[]{ -20,11, -20,-11, -10,-11, -10,11, 0,11, 0,-11, 10,-11, 10,11, 20,11, 20,-11 },
			new float[]{ -20,11, 20,11, 20,-11, -14,-11, -14,5, 14,5, 14,-5, -8,-5, -8,0 },
		};
		/// <summary>
		/// Four numbers per platform, read by Map with a stride of four. Map 1 gives four
		/// platforms, each 7.5 wide and 18 deep, centred at x -15, -5, 5 and 15 on z 0.
		/// </summary>
		private static readonly float[][] platforms={
			new float[]{ 0,7.5f, 36,4.5f,  0,0, 36,6,  0,-7.5f, 36,4.5f },
			new float[]{ -15,0, 7.5f,18,  -5,0, 7.5f,18,  5,0, 7.5f,18,  15,0, 7.5f,18 },
			new float[]{ 3,8, 30,3,  17,-2, 3,12,  0,-8, 24,3,  3,1.5f, 15,3 },
		};

		/// <summary>
		/// The inactive root made in Register holds every shared prefab and the two databases, and
		/// it is kept across scene loads.
		/// </summary>
		private static Transform prefabs;
		/// <summary>
		/// Set once in Register and read by each Map build, so Register must run before the first
		/// scene loads, as Program.Main does.
		/// </summary>
		private static GameObject creepPrefab, bossPrefab;

		/// <summary>Builds the prefabs and Resources and registers the five scene builders.</summary>
		public static void Register(){
			UnityEngine.EventSystems.EventSystem.pointerOverGameObject=false;
			GameObject root=new GameObject("Prefabs");
			// The root is deactivated before anything is added under it, so each prefab built
			// below is inactive in the hierarchy from the start.
			root.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(root);
			prefabs=root.transform;

			creepPrefab=Creep("Creep");
			// The swarm creep is a second creep prefab under the same root, reached only through
			// the main creep's swarmPrefab field.
			creepPrefab.GetComponent<UnitCreep>().swarmPrefab=Creep("SwarmCreep");
			bossPrefab=Creep("BossCreep");

			TowerDB towerDB=Child("TowerDB", prefabs).AddComponent<TowerDB>();
			// One tower is added per _TowerType value, in the enum's order, so a tower's place in
			// towerList follows that order.
			foreach(_TowerType type in Enum.GetValues(typeof(_TowerType))) towerDB.towerList.Add(Tower(type));
			// Both databases are registered under Resources paths, so game code that loads these
			// paths gets the objects built here.
			Resources.Register("DB_ELETD/TowerDB", towerDB.gameObject);
			Resources.Register("DB_ELETD/DamageArmorDB", DamageArmor().gameObject);

			// Scene 0 must be the menu because Program loads index 0 first. The lambdas pass the
			// map index into paths and platforms, so scene 1 reads entry 0.
			Engine.RegisterScene(0, "MainMenu", Menu);
			Engine.RegisterScene(1, "Grove", ()=>Map(0));
			Engine.RegisterScene(2, "Lava", ()=>Map(1));
			Engine.RegisterScene(3, "Ruins", ()=>Map(2));
			Engine.RegisterScene(4, "TowerTest", TowerTest);
		}

		// ---------------------------------------------------------------- prefabs

		private static GameObject Prefab(string name, params Type[] components){ return Child(name, prefabs, components); }
		/// <summary>A blank effect: a particle system, under the given prefab root.</summary>
		private static GameObject Effect(string name, Transform root){ return Child(name, root, typeof(ParticleSystem)); }

		private static GameObject Creep(string name){
			GameObject go=Prefab(name, typeof(SphereCollider), typeof(UnitCreep));
			// The visual child carries the SpriteRenderer, Hover and CreepSpriteAnimation, while
			// the collider and UnitCreep stay on the root.
			Child("CreepSpriteAnimation", go.transform, typeof(SpriteRenderer), typeof(Hover), typeof(CreepSpriteAnimation));
			return go;
		}

		/// <summary>
		/// With no root a shot joins the shared prefabs. Map passes its level root, so those shots
		/// are removed with the scene.
		/// </summary>
		private static ShootObject Shot(string name, _ShootObjectType type, Transform root=null){
			ShootObject so=Child(name, root ?? prefabs, typeof(ParticleSystem), typeof(ShootObject)).GetComponent<ShootObject>();
			so.type=type;
			return so;
		}

		private static UnitTower Tower(_TowerType type){
			GameObject go=Prefab(type.ToString());
			go.AddComponent<BoxCollider>().size=new Vector3(1, 3, 1);	//standing above its platform, so a tap picks the tower (chosen)
			Child("Sprite", go.transform, typeof(SpriteRenderer));
			UnitTower tower=go.AddComponent<UnitTower>();
			ELETD_TowerSprite facing=go.AddComponent<ELETD_TowerSprite>();
			// Each of the four facing sprites is named after the type plus a direction, so Arrow's
			// first is ArrowNW.
			facing.NW=NewSprite(type+"NW"); facing.NE=NewSprite(type+"NE"); facing.SE=NewSprite(type+"SE"); facing.SW=NewSprite(type+"SW");
			tower.type=type;
			tower.unitName=type.ToString();
			tower.AbilitySound=NewClip(type+"Sound");
			// Only Arrow and Cannon get a muzzle. Each later branch attaches the one extra part
			// its own type reads, and Ice's shot also carries EleIceSO.
			if(type==_TowerType.Arrow || type==_TowerType.Cannon) Child("Muzzle", go.transform, typeof(MeshRenderer), typeof(Blink_MGMuzzle));
			if(type==_TowerType.Ephemeral) tower.rendEphemeral=Child("rendEphemeral", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			if(type==_TowerType.Poison) tower.poisonSuperShootObject=Shot("PoisonSuperSO", _ShootObjectType.Projectile).transform;
			if(type==_TowerType.Windstorm) tower.shootObject=Shot("WindstormSO", _ShootObjectType.WindStorm).transform;
			if(type==_TowerType.Roots) tower.shootObject=Shot("RootsSO", _ShootObjectType.Root).transform;
			if(type==_TowerType.Electricity) tower.shootObject=Shot("ElectricitySO", _ShootObjectType.Electricity).transform;
			if(type==_TowerType.Ice){ ShootObject ice=Shot("IceSO", _ShootObjectType.Ice); ice.gameObject.AddComponent<EleIceSO>(); tower.shootObject=ice.transform; }
			return tower;
		}

		/// <summary>The damage/armour table from the data file the game ships (data/TDTK/DamageArmorTable.txt).</summary>
		private static DamageArmorDB DamageArmor(){
			DamageArmorDB db=Prefab("DamageArmorDB").AddComponent<DamageArmorDB>();
			// Read from the data folder beside the executable. float.Parse throws on a value that
			// is not a number, which stops Register.
			foreach(string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "data", "TDTK", "DamageArmorTable.txt"))){
				if(line.Trim()==string.Empty || line.StartsWith("#")) continue;
				string[] w=line.Split('\t');
				// The first line kept is the header, and its columns after the first become damage
				// types. A header x, A, B gives A with ID 0 and B with ID 1.
				if(db.damageTypeList.Count==0){
					for(int i=1; i<w.Length; i++) db.damageTypeList.Add(new DamageType{ ID=i-1, name=w[i] });
					continue;
				}
				// Every later line is one armour type, with its ID taken from its position among
				// the armour rows. A row C, 1, 0.5 gives C with ID 0 and modifiers 1 and 0.5, one
				// per damage column.
				var armor=new ArmorType{ ID=db.armorTypeList.Count, name=w[0] };
				for(int i=1; i<w.Length; i++) armor.modifiers.Add(float.Parse(w[i], CultureInfo.InvariantCulture));
				db.armorTypeList.Add(armor);
			}
			return db;
		}

		// ---------------------------------------------------------------- scenes

		/// <summary>The top-down camera; it shows the map from z -13 to 13 (chosen).</summary>
		private static GameObject Camera(){
			GameObject cam=Root("Main Camera", typeof(Camera));
			// The MainCamera tag is what Camera.main finds, and Commands.Tap uses that camera to
			// turn world points into screen points.
			cam.tag="MainCamera";
			cam.transform.position=new Vector3(0, 30, 0);
			// Rotating 90 degrees about x makes the camera look straight down, so a tap's world x
			// and z map to screen x and y.
			cam.transform.rotation=Quaternion.Euler(90, 0, 0);
			cam.GetComponent<Camera>().orthographicSize=13;
			return cam;
		}

		/// <summary>The canvas with its UIMainControl: blank icons by name, and the floating-text template (inactive).</summary>
		private static Transform Canvas(){
			Transform canvas=Root("Canvas", typeof(RectTransform)).transform;
			UIMainControl main=Child("UIMainControl", canvas, typeof(RectTransform)).AddComponent<UIMainControl>();
			// The element icons are added in enum order, with PureEssence appended after them.
			foreach(string name in Enum.GetNames(typeof(_BaseElement))) main.eleIconList.Add(NewSprite(name));
			main.eleIconList.Add(NewSprite("PureEssence"));
			// Composite comes first, so in creepIconList each element's icon sits one place later
			// than it does in eleIconList.
			main.creepIconList.Add(NewSprite("Composite"));
			foreach(string name in Enum.GetNames(typeof(_BaseElement))) main.creepIconList.Add(NewSprite(name));
			// None is skipped, so the list holds one sprite for each other ability, in enum order.
			foreach(string name in Enum.GetNames(typeof(_EleCreepSpecial))) if(name!="None") main.cAbilityIconList.Add(NewSprite(name));
			main.overlayTextTemplate=Add<Text>("overlayTextTemplate", main.transform);
			// The template is deactivated at once, so it stays hidden.
			main.overlayTextTemplate.gameObject.SetActive(false);
			return canvas;
		}

		private static void Menu(){
			Camera();
			Fill(Root("AudioManager").AddComponent<AudioManager>());
			Root("EleLeaderBoard", typeof(EleLeaderBoard));
			Transform canvas=Canvas();
			Child("BGStar", canvas, typeof(RectTransform), typeof(Image), typeof(BGStar));
			Panel<UIM_Main>(canvas);

			UIM_Play1 play1=Child("UIM_Play1", canvas, typeof(RectTransform)).AddComponent<UIM_Play1>();
			// These lists are filled before Fill runs, and Fill skips any list that is not empty,
			// so the three previews stay as given.
			for(int i=0; i<3; i++) play1.previewImgList.Add(NewSprite("MapPreview"+(i+1)));
			Fill(play1);

			UIM_Play2 play2=Child("UIM_Play2", canvas, typeof(RectTransform)).AddComponent<UIM_Play2>();
			// The difficulty buttons are named button plus the difficulty name and sit under
			// UIM_Play2, so press finds them by that name.
			foreach(string diff in Enum.GetNames(typeof(_Difficulty))) play2.diffButtonList.Add(NewButton("button"+diff, play2.transform));
			Fill(play2);

			// GetChild(1) is TextAlt because ButtonObj adds Text, TextAlt, Icon and Highlight in
			// that order. The button itself was created by Panel's Fill.
			Panel<UIM_Setting>(canvas).buttonTutorial.rootObj.transform.GetChild(1).GetComponent<Text>().text="Tutorial reset";	//TextAlt, the notice: a placeholder text

			UIM_Score score=Child("UIM_Score", canvas, typeof(RectTransform)).AddComponent<UIM_Score>();
			// contentRect is set before Fill, so Fill leaves it alone.
			score.contentRect=Child("contentRect", score.transform, typeof(RectTransform)).GetComponent<RectTransform>();
			GameObject item=Child("item1", score.contentRect, typeof(RectTransform));
			Child("Line", item.transform, typeof(RectTransform), typeof(Image));
			foreach(string part in new[]{ "TextRank", "TextName", "TextScore", "TextWave", "TextDiff" }) Child(part, item.transform, typeof(RectTransform), typeof(Text));
			// The item row is built by hand, with a Line image and five named texts, because Fill
			// would give a list only one blank entry.
			score.itemList.Add(new ScoreItem{ rootObj=item });
			Fill(score);

			Panel<UIM_NameInput>(canvas);
			Panel<UIM_Loading>(canvas);
			Panel<UIM_Credit>(canvas);
		}

		private static void Map(int map){
			// Only map scenes get CameraControl. The menu's camera is the bare one.
			Camera().AddComponent<CameraControl>();
			Fill(Root("AudioManager").AddComponent<AudioManager>());
			MapUI();
			// GameControl, ResourceManager and ObjectPoolManager share one object.
			Root("GameControl", typeof(GameControl), typeof(ResourceManager), typeof(ObjectPoolManager));
			Root("EleScoreManager", typeof(EleScoreManager));

			PathTD path=Root("Path").AddComponent<PathTD>();
			float[] wp=paths[map];
			// Two numbers make one waypoint on the ground plane. Map 0's sixteen numbers give
			// eight waypoints, from (-20, 0, 11) to (-20, 0, -11).
			for(int i=0; i<wp.Length/2; i++){
				Transform t=Child("Waypoint"+(i+1), path.transform).transform;
				t.position=new Vector3(wp[i*2], 0, wp[i*2+1]);
				path.wpList.Add(t);
			}
			path.loop=true;
			// With loopPoint 0, a creep that reaches the last waypoint goes back to Waypoint1.
			path.loopPoint=0;

			GameObject spawn=Root("SpawnManager", typeof(SpawnManager));
			spawn.GetComponent<SpawnManager>().defaultPath=path;

			// The level's own prefabs (effects, indicators, shoot objects): inactive, gone with the scene.
			GameObject local=Root("LevelPrefabs");
			// Unlike the prefabs root, this one is not kept on load. Deactivating it before
			// filling it keeps its effects from running.
			local.SetActive(false);
			GameObject info=Root("EleSpawnInfo");
			EleSpawnInfo spawnInfo=info.AddComponent<EleSpawnInfo>();
			spawnInfo.creepPrefab=creepPrefab;
			// creepPrefab is assigned first, so the loop skips it as non-null and gives every
			// other empty GameObject field a blank effect named after the field.
			foreach(var f in typeof(EleSpawnInfo).GetFields()) if(f.FieldType==typeof(GameObject) && f.GetValue(spawnInfo)==null) f.SetValue(spawnInfo, Effect(f.Name, local.transform));

			Root("EleBossManager", typeof(EleBossManager)).GetComponent<EleBossManager>().creepPrefab=bossPrefab.GetComponent<UnitCreep>();

			EleShootObjectManager shots=Root("EleShootObjectManager").AddComponent<EleShootObjectManager>();
			foreach(var f in typeof(EleShootObjectManager).GetFields()){
				// Fields marked HideInInspector are skipped. Of the rest, only ShootObject and
				// GameObject fields are set, and other types are left as they are.
				if(f.IsDefined(typeof(HideInInspector), false)) continue;
				if(f.FieldType==typeof(ShootObject)) f.SetValue(shots, Shot(f.Name, _ShootObjectType.Projectile, local.transform));
				if(f.FieldType==typeof(GameObject)) f.SetValue(shots, Effect(f.Name, local.transform).AddComponent<DelayStopParticle>().gameObject);
			}

			EleTowerEffect effects=Root("EleTowerEffect").AddComponent<EleTowerEffect>();
			foreach(var f in typeof(EleTowerEffect).GetFields()){
				if(f.FieldType!=typeof(GameObject)) continue;
				GameObject eff=Effect(f.Name, local.transform);
				// The match is a case-sensitive substring test, so a field containing both Flame
				// and Thrower gets no debuff script. The script's pSystem is the effect's own
				// particle system.
				if(f.Name.Contains("Flame") && !f.Name.Contains("Thrower")){ var flame=eff.AddComponent<EleFlameDebuffEffect>(); flame.pSystem=eff.GetComponent<ParticleSystem>(); }
				if(f.Name.Contains("Trickery") || f.Name.Contains("Blacksmith") || f.Name.Contains("Well")) eff.AddComponent<BuffEffectTracker>();
				if(f.Name.Contains("Polar") || f.Name.Contains("Nova")) eff.AddComponent<RotateYaxis>();
				f.SetValue(effects, eff);
			}
			_CreepSpriteManager sprites=Root("_CreepSpriteManager").AddComponent<_CreepSpriteManager>();
			sprites.creepSpriteList.Add(SpritePair("Composite"));
			// The boss list has no Composite entry, so an element sits one place earlier there
			// than in creepSpriteList.
			foreach(string name in Enum.GetNames(typeof(_BaseElement))){ sprites.creepSpriteList.Add(SpritePair(name)); sprites.bossSpriteList.Add(SpritePair("Boss"+name)); }

			BuildManager build=Root("BuildManager").AddComponent<BuildManager>();
			float[] pl=platforms[map];
			// Each platform's collider takes its size from localScale. Grove's first platform is
			// centred at (0, 0, 7.5) and spans 36 by 4.5.
			for(int i=0; i<pl.Length/4; i++){
				GameObject p=Root("Platform"+(i+1), typeof(BoxCollider), typeof(MeshRenderer), typeof(PlatformTD));
				p.transform.position=new Vector3(pl[i*4], 0, pl[i*4+1]);
				p.transform.localScale=new Vector3(pl[i*4+2], 1, pl[i*4+3]);
				build.buildPlatforms.Add(p.GetComponent<PlatformTD>());
			}
			Root("SelectionControl", typeof(SelectionControl));
			IndicatorManager indicators=Root("IndicatorManager").AddComponent<IndicatorManager>();
			// The indicator objects are placed under the inactive level root.
			indicators.indicatorCursor=Child("indicatorCursor", local.transform, typeof(SpriteRenderer));
			indicators.selectIndicator=Child("selectIndicator", local.transform, typeof(SpriteRenderer), typeof(OscAlpha));
			indicators.rangeIndicator=Child("rangeIndicator", local.transform, typeof(MeshRenderer), typeof(OscMaterialAlpha)).transform;

			Root("Ground", typeof(MeshRenderer), typeof(AutoAdjustGrid)).transform.localScale=new Vector3(40, 1, 30);
			GameObject scenery=Root("Scenery", typeof(CombineMesh));
			for(int i=0; i<2; i++){
				// Each rock gets a new Mesh, so its MeshFilter is not left without one. The rocks
				// sit at x -18 and 18 on z 13.
				GameObject rock=Child("Rock"+(i+1), scenery.transform, typeof(MeshFilter), typeof(MeshRenderer));
				rock.GetComponent<MeshFilter>().sharedMesh=new Mesh();
				rock.transform.localPosition=new Vector3(-18+36*i, 0, 13);
			}
			Root("Tree", typeof(MeshRenderer), typeof(RandomRotate)).transform.position=new Vector3(18, 0, -13);
		}

		/// <summary>The level's canvas, first in the scene: UIHUD's Start readies its buttons before GameControl's Start may load a save.</summary>
		private static void MapUI(){
			Transform canvas=Canvas();
			UIHUD hud=Panel<UIHUD>(canvas);
			// butSpawn and butFF were created by Panel's Fill, so they can be wired only after
			// Panel returns.
			Wire(hud.butSpawn, hud.OnSpawnButton);
			Wire(hud.butFF, hud.OnFFButton);
			// butPause is not a field. It exists only so the pause handler can be pressed.
			Wire(NewButton("butPause", hud.transform), hud.OnPauseMenuButton);
			CrossHairAnimation crossHair=Child("CrossHair", hud.transform, typeof(RectTransform), typeof(Image)).AddComponent<CrossHairAnimation>();
			crossHair.rectT=crossHair.GetComponent<RectTransform>();

			UIEleSummon summon=Child("UIEleSummon", canvas, typeof(RectTransform)).AddComponent<UIEleSummon>();
			summon.canvasButton=Child("canvasButton", summon.transform, typeof(RectTransform), typeof(CanvasGroup)).GetComponent<CanvasGroup>();
			summon.buttonList.Add(NewButton("EleButton1", summon.canvasButton.transform));
			summon.selectHightlight=Child("selectHightlight", summon.canvasButton.transform, typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>();
			summon.mainButtonGlow=Child("mainButtonGlow", summon.transform, typeof(RectTransform), typeof(Image), typeof(OscImageAlpha)).GetComponent<Image>();
			summon.cheatButtonObj=ButtonObj("cheatButtonObj", summon.transform);
			summon.cheatButtonObj.GetComponent<Button>().onClick.AddListener(summon.OnGainElementButton);
			// The cheat button is active only in development builds. Otherwise Commands.Find skips
			// it and a press reports no active button.
			summon.cheatButtonObj.SetActive(EleBuildSetting.developmentBuild);
			Fill(summon);
			// mainButton is created by Fill on the line above, so it is wired only after Fill.
			Wire(summon.mainButton, summon.OnManaButton);

			UITowerInfo towerInfo=Child("UITowerInfo", canvas, typeof(RectTransform)).AddComponent<UITowerInfo>();
			for(int i=0; i<3; i++) towerInfo.eleSpriteList.Add(Child("eleSprite"+(i+1), towerInfo.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>());
			Fill(towerInfo);
			towerInfo.lbStatsAOE.transform.SetParent(towerInfo.statsAOEObj.transform, false);	//each label inside the row that hides it
			towerInfo.lbBuildCost2.transform.SetParent(towerInfo.buildCost2Obj.transform, false);

			UITowerButton towerButton=Child("UITowerButton", canvas, typeof(RectTransform)).AddComponent<UITowerButton>();
			Transform buttons=Child("Buttons", towerButton.transform, typeof(RectTransform)).transform;
			// Button 0 upgrades, 1..6 combine with element 5, 6, 1, 2, 3, 4 (UITowerButton.OnTowerButton), the last sells.
			foreach(string name in new[]{ "buttonUpgrade", "buttonLight", "buttonDarkness", "buttonWater", "buttonFire", "buttonNature", "buttonEarth", "buttonSell" })
				towerButton.buttonList.Add(NewButton(name, buttons));
			// The eight buttons are added before Fill, so Fill keeps them. selectHightlight is
			// made by Fill, so the rotation script goes on after it.
			Fill(towerButton);
			towerButton.selectHightlight.gameObject.AddComponent<RotateZaxis>();

			Panel<UIBuildButton>(canvas);
			UIGameOverMenu gameOver=Panel<UIGameOverMenu>(canvas);
			// Both the game-over and pause panels have a buttonMainMenu. A bare press reaches the
			// first active match, and a path such as UIPauseMenu/buttonMainMenu picks one.
			Wire(NewButton("buttonContinue", gameOver.transform), gameOver.OnContinueButton);
			Wire(NewButton("buttonRestart", gameOver.transform), gameOver.OnRestartButton);
			Wire(NewButton("buttonMainMenu", gameOver.transform), gameOver.OnMainMenuButton);
			UIPauseMenu pause=Panel<UIPauseMenu>(canvas);
			Wire(NewButton("buttonResume", pause.transform), pause.OnResumeButton);
			Wire(NewButton("buttonMainMenu", pause.transform), pause.OnMainMenuButton);
			// Fill gives the empty itemList one entry whose root is named after the field. It is
			// renamed Item1 here.
			Panel<UIWaveDisplay>(canvas).itemList[0].rootObj.name="Item1";
			Panel<UIWaveDisplayLegend>(canvas);

			UITutorial tutorial=Child("UITutorial", canvas, typeof(RectTransform)).AddComponent<UITutorial>();
			// The three pages are added before Fill, so Fill keeps them.
			for(int i=0; i<3; i++) tutorial.pageObjList.Add(Child("Page"+(i+1), tutorial.transform, typeof(RectTransform)));
			Fill(tutorial);

			Panel<UIGameMessage>(canvas);
			Panel<UIScoreDisplay>(canvas);
			Child("UIInput", canvas, typeof(UIInput));
		}

		/// <summary>
		/// The name gets Front and Back suffixes, so Composite gives CompositeFront and
		/// CompositeBack.
		/// </summary>
		private static CreepSpritePair SpritePair(string name){ return new CreepSpritePair{ spriteF=NewSprite(name+"Front"), spriteB=NewSprite(name+"Back") }; }

		/// <summary>
		/// The handler goes on the Button on the button's root, which is the same onClick that
		/// Commands' press invokes.
		/// </summary>
		private static void Wire(UIButton button, UnityEngine.Events.UnityAction handler){ button.rootObj.GetComponent<Button>().onClick.AddListener(handler); }

		/// <summary>The tower test: Grove with Test_FillTower and a row of build spots on its platform.</summary>
		private static void TowerTest(){
			// The whole Grove scene is built first, and the test object is added after it.
			Map(0);
			Test_FillTower test=Root("Test_FillTower").AddComponent<Test_FillTower>();
			for(int i=0; i<4; i++){
				Transform t=Child("Spot"+(i+1), test.transform).transform;
				// The spots fall at x -4.5, -1.5, 1.5 and 4.5 on z 7.5, inside Grove's first
				// platform, which spans x -18 to 18 and z 5.25 to 9.75.
				t.position=new Vector3(-4.5f+3*i, 0, 7.5f);
				test.transformList.Add(t);
			}
		}
	}
}
