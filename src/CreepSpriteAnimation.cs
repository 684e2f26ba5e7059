/*
 * Keeps a creep's sprite child facing its direction of travel and fades it out on death. Awake
 * ties this component to the UnitCreep on its parent by setting unit.spAnim, so the creep code can
 * call SetSprite, ChangeDirection, SetTint and Dead on it. Enabling waits one frame, then faces
 * the creep's current waypoint. Disabling hides the renderer, and SetSprite shows it again one
 * frame later, so a pooled creep is not drawn with its old sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using TDTK;

using System.Collections;
using System.Collections.Generic;

public class CreepSpriteAnimation : MonoBehaviour{
	/// <summary>
	/// Set in Awake from this object; OnEnable and _Dead switch it on and off.
	/// </summary>
	[HideInInspector] public Hover hover;
	[HideInInspector] public UnitCreep unit;
	[HideInInspector] public SpriteRenderer spRenderer;
	[HideInInspector] public List<Sprite> spriteList=new List<Sprite>();
	
	private Transform thisT;
	public Sprite spriteFront;
	public Sprite spriteBack;
	public float spriteScale=0.2f;
	
	private float fadeDuration=0.35f;
	
	void Awake(){
		thisT=transform;
		unit=thisT.parent.gameObject.GetComponent<UnitCreep>();
		hover=gameObject.GetComponent<Hover>();
		
		unit.spAnim=this;	//connect the sprite animation to the creep
	}
	
	
	void OnEnable(){
		hover.enabled=true;
		StartCoroutine(OnDelayedEnable());
	}
	IEnumerator OnDelayedEnable(){
		// The first facing is done one frame after enabling rather than inside OnEnable.
		yield return null; //wait for 1 frame
		ChangeDirection(unit.path.GetWPPos(unit.waypointID));
	}
	void Start(){}
	
	void OnDisable(){
		if(spRenderer!=null)spRenderer.enabled=false;
	}
	
	
	public void SetSprite(Sprite spriteB, Sprite spriteF, float scale=0.3f){
		spriteFront=spriteF;
		spriteBack=spriteB;
		spriteScale=scale;
		
		if(spRenderer==null)spRenderer=gameObject.GetComponent<SpriteRenderer>();
		// Resetting to opaque white undoes both a tint and the alpha left by an earlier fade.
		spRenderer.color=Color.white;
	
		StartCoroutine(EnableSpriteRenderer());
	}
	IEnumerator EnableSpriteRenderer(){
		yield return null;
		spRenderer.enabled=true;
	}
	
	public void ChangeDirection(Vector3	destination){
		Vector3 pos=thisT.position;
		// Heights are flattened so only the yaw decides the sprite. For example, a destination
		// straight along +x gives a yaw of 90, which falls to the last branch: back sprite,
		// mirrored.
		destination.y=0; pos.y=0;
		Quaternion targetRot=Quaternion.LookRotation(destination-pos);
		float val=targetRot.eulerAngles.y;
		if(val>90 && val<=180){ //furtherest away (back)
			thisT.localScale=new Vector3(1,1,1)*spriteScale;
			spRenderer.sprite=spriteBack;
		}
		else if(val>180 && val<=270){
			thisT.localScale=new Vector3(1,1,1)*spriteScale;
			spRenderer.sprite=spriteFront;
		}
		else if(val>270 && val<=360){
			// A negative x scale mirrors the front sprite, so the two pictures cover all four
			// quadrants.
			thisT.localScale=new Vector3(-1,1,1)*spriteScale;
			spRenderer.sprite=spriteFront;
		}
		else{
			thisT.localScale=new Vector3(-1,1,1)*spriteScale;
			spRenderer.sprite=spriteBack;
		}
	}
	
	public void SetTint(Color color){
		spRenderer.color=color;
	}
	
	public float Dead(){
		StartCoroutine(_Dead());
		// The fade length is returned so the caller knows how long the fade runs.
		return fadeDuration;
	}
	
	public IEnumerator _Dead(){
		hover.enabled=false;
		float progress=0;
		while(progress<1){
			spRenderer.color=new Color(spRenderer.color.r, spRenderer.color.g, spRenderer.color.b, Mathf.Lerp(1,0,progress));
			// Progress advances by deltaTime/0.35 per frame, so alpha goes from 1 toward 0 over
			// about 0.35 seconds.
			progress+=Time.deltaTime*(1/fadeDuration);
			yield return null;
		}
	}

	
}
