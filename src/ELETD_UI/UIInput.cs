/*
 * Turns clicks and touches into selection each frame. Escape opens the pause menu unless the pause
 * or wave-info panel is up, and presses over UI are ignored. A press and release counts as a tap
 * only within 0.5s and 30 pixels. Two taps within 0.35s and 30 pixels form a double tap, which
 * selects all towers similar to the selected one. Each tap goes to SelectionControl, and its
 * result drives the indicators, the tower panel and the build button.
 */
using UnityEngine;

using TDTK;
using ELETD_UI;

namespace ELETD_UI{
public class UIInput : MonoBehaviour {
	
	/// <summary>
	/// The far-off starting values make the first tap's gap huge, so it can never count as a double
	/// tap.
	/// </summary>
	private Vector3 firstPos = new Vector3(-99999, 0, 0);
	private float downTime=-999;
	
	private Vector3 lastPos =new Vector3(-99999, 0, 0);
	private float lastTime=-999;
	
	void Update () {
		if(GameControl.GetGameState() == _GameState.Over) return;
		
		UpdateMouse();
	}
	
	
	private void UpdateMouse(){
		if(!UIPauseMenu.IsActive() && !UIWaveDisplay.IsActive()){
			if(Application.platform == RuntimePlatform.Android) {
				// Android checks GetKey, while other platforms check GetKeyDown. The return skips
				// click handling for that frame.
				if(Input.GetKey(KeyCode.Escape)) { UIMainControl.PauseGame(); return; }
			}
			else{
				if(Input.GetKeyDown(KeyCode.Escape)) { UIMainControl.PauseGame(); return; }
			}
		}
		

		if(UI.IsCursorOnUI(-1)) { return; }
		if(UI.IsCursorOnUI(0)) { return; }
		
		//=============================================================
		
		if(Input.GetMouseButtonDown(0)){
			downTime=Time.realtimeSinceStartup;
			firstPos=Input.mousePosition;
		}
		
		else if(Input.GetMouseButtonUp(0)){
			// Example: holding for 0.6s or dragging 40 pixels is treated as a hold or a drag, not
			// a tap.
			if(Time.realtimeSinceStartup- downTime>0.5f) return; //if cursor down and up is more than 0.5 second apart
			if(Vector3.Distance(firstPos, Input.mousePosition)>30) return; //if max move distance is over 30 pixel
			
			// Compares against the last accepted tap, so a third quick tap also counts as a double
			// tap.
			bool doubleTouch=Time.realtimeSinceStartup-lastTime<0.35f && Vector3.Distance(lastPos, Input.mousePosition)<30;
			
			lastPos=Input.mousePosition;
			lastTime=Time.realtimeSinceStartup;
			
			if(!doubleTouch){
				OnTouchCursorDown(Input.mousePosition);
			}
			else{
				OnDoubleTouchCursorDown(Input.mousePosition);
			}
		}
		//=============================================================
	}
	
	
	
	private void OnDoubleTouchCursorDown(Vector3 cursorPos){
		UnitTower selectedTower=SelectionControl.GetSelectedTower();
		
		// A double tap with no tower selected falls back to a single tap.
		if(selectedTower==null){
			OnTouchCursorDown(cursorPos);
		}
		else{
			SelectionControl.SelectAllSimilarTower(selectedTower);
		}
	}
	

	private void OnTouchCursorDown(Vector3 cursorPos){
		
		// Any tap on the world closes the summon panel.
		if(UIEleSummon.IsOn()) UIEleSummon.HideSummonButton();

		CursorDownInfo cursorDownInfo=SelectionControl.OnCursorDown(cursorPos);
		
		if(!cursorDownInfo.isValid){
			IndicatorManager.ClearAllIndicator();
			IndicatorManager.ClearRangeIndicator();
			
			UIMainControl.ClearSelectedTower(true);
			UIBuildButton.Hide();
			return;
		}
		
		if(cursorDownInfo.isTower){
			if(cursorDownInfo.select) IndicatorManager.ShowIndicator(cursorDownInfo.tower.thisT.position);
			else IndicatorManager.HideIndicator(cursorDownInfo.tower.thisT.position);
			UIBuildButton.Hide();
			
			// The selection count after the tap decides whether the tower panel shows; deselecting
			// the last tower clears it.
			if(SelectionControl.GetSelectedTowerCount()>0) UIMainControl.SelectTower(cursorDownInfo.tower);
			else UIMainControl.ClearSelectedTower(true);
		}
		
		if(cursorDownInfo.isBuildPoint){
			if(cursorDownInfo.select) IndicatorManager.ShowIndicator(cursorDownInfo.buildPoint);
			else IndicatorManager.HideIndicator(cursorDownInfo.buildPoint);
			UIMainControl.ClearSelectedTower(true);
			
			// The build button stays visible while at least one build point is selected.
			if(SelectionControl.GetBuildPointCount()>0) UIBuildButton.Show();
			else UIBuildButton.Hide();
		}
	}
	
}

}
