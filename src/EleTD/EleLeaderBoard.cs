/*
 * Keeps two kinds of score table: a local table of up to twelve results stored in PlayerPrefs, and
 * one downloaded table per game mode. Init creates a single persistent object, and its Awake loads
 * the player name and the local table, then starts both downloads. GameOver turns the current game
 * state into an Entry, inserts it by score and saves it. When submission is enabled, it also posts
 * the entry and then downloads both global tables again. Downloaded text is parsed from
 * colon-separated fields and then triggers a score display update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TDTK;
using ELETD_UI;

namespace EleTD{
public class EleLeaderBoard : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake. Any later EleLeaderBoard destroys itself in Awake, so a single one
	/// survives scene loads.
	/// </summary>
	public static EleLeaderBoard instance;

	public static bool enableSubmission = true;

	/// <summary>
	/// Sorted by score, highest first, and trimmed to 12 entries by InsertToLocalList.
	/// </summary>
	private static List<Entry> localList= new List<Entry>();
	private static bool loaded = false;

	public static bool globalClassicLoaded = false;
	public static List<Entry> globalClassicList= new List<Entry>();

	public static bool globalExpressLoaded = false;
	public static List<Entry> globalExpressList= new List<Entry>();

	public static string playerName = string.Empty;
	

	/// <summary>
	/// Any type other than the Classic or Express code returns the stored list itself, so a
	/// caller's edits reach PlayerPrefs on the next save.
	/// </summary>
	public static List<Entry> GetLocalList(int type=-1){
		if(type==(int)_GameMode.Classic || type==(int)_GameMode.Express) return GetSpecificLocalList(type);
		return localList;
	}

	public static List<Entry> GetSpecificLocalList(int type){
		List<Entry> tempList = new List<Entry>();
		for(int i=0; i<localList.Count; i++)
			if(localList[i].mode==type)tempList.Add(localList[i]);
		return tempList;
	}



	/// <summary>
	/// AddComponent runs Awake at once on the new active object, so instance is already set when
	/// Init returns.
	/// </summary>
	public static void Init(){
		if(instance!=null) return;
		
		GameObject obj = new GameObject();
		obj.name = "EleLeaderBoard";
		obj.AddComponent<EleLeaderBoard>();
	}
	
	void Awake(){
		if(instance!=null){
			Destroy(this.gameObject);
			return;
		}
		instance=this;
		
		DontDestroyOnLoad(this.gameObject);
		
		// Loaded first because LoadLocalList uses playerName as the fallback for entries with no
		// saved name.
		LoadName();
		
		LoadLocalList();
		
		StartCoroutine(RetrieveClassic());
		StartCoroutine(RetrieveExpress());
	}
	
	
	
	/// <summary>
	/// order, rush and random hold 0 or 1. Entries parsed from the server fill only name, score,
	/// wave, duration and diff; the other fields stay 0.
	/// </summary>
	public struct Entry{
		public string name;
		public int mode;
		public int order;
		public int rush;
		public int random;
		public int score;
		public int wave;
		public int diff;
		public int duration;
	}
	
	
	public static void LoadLocalList(){
		// The flag stops entries from being appended twice. Entry i is read from keys prefixed
		// with i; for example, the third score is read from "2_Score".
		if(loaded)return; loaded=true;
		
		int count=PlayerPrefs.GetInt("count", 0);
		
		for(int i=0; i<count; i++){
			Entry entry=new Entry();
			entry.name=PlayerPrefs.GetString(i+"_Name", playerName);
			entry.mode=PlayerPrefs.GetInt(i+"_Mode", 0);
			entry.order=PlayerPrefs.GetInt(i+"_Order", 0);
			entry.rush=PlayerPrefs.GetInt(i+"_Rush", 0);
			entry.random=PlayerPrefs.GetInt(i+"_Random", 0);
			entry.score=PlayerPrefs.GetInt(i+"_Score", 0);
			entry.wave=PlayerPrefs.GetInt(i+"_Wave", 0);
			entry.diff=PlayerPrefs.GetInt(i+"_Difficulty", 0);
			entry.duration=PlayerPrefs.GetInt(i+"_Duration", 0);
			localList.Add(entry);
		}
	}
	
	
	/// <summary>
	/// Keys for indexes at or past Count may remain from earlier saves, but loading stops at
	/// "count" and never reads them.
	/// </summary>
	public static void SaveLocalList(){
		PlayerPrefs.SetInt("count", localList.Count);
		
		for(int i=0; i<localList.Count; i++){
			PlayerPrefs.SetString(i+"_Name", localList[i].name);
			PlayerPrefs.SetInt(i+"_Mode", localList[i].mode);
			PlayerPrefs.SetInt(i+"_Order", localList[i].order);
			PlayerPrefs.SetInt(i+"_Rush", localList[i].rush);
			PlayerPrefs.SetInt(i+"_Random", localList[i].random);
			PlayerPrefs.SetInt(i+"_Score", localList[i].score);
			PlayerPrefs.SetInt(i+"_Wave", localList[i].wave);
			PlayerPrefs.SetInt(i+"_Difficulty", localList[i].diff);
			PlayerPrefs.SetInt(i+"_Duration", localList[i].duration);
		}
	}
	
	/// <summary>
	/// Deletes only "count". The per-entry keys remain, but a count of 0 means none are loaded.
	/// </summary>
	[ContextMenu ("Clear Save")]
	void ClearLocalList(){
		localList=new List<Entry>();
		PlayerPrefs.DeleteKey("count");
		Debug.Log("clear save "+PlayerPrefs.GetInt("count"));
	}
	
	
	
	
	public static void GameOver(){
		Init();
		if(EleMode.InDevMode()) return; //do not record score for godmode
	
		// Wave ID is zero-based, so ID 9 is recorded as wave 10.
		int wave=SpawnManager.GetCurrentWaveID()+1;
		int duration=(int)GameControl.GetGameDuration();
		
		Entry entry=new Entry();
		entry.name=(playerName!=string.Empty)?playerName: "(None)";
		entry.mode=(int)EleMode.GetMode();
		entry.order=(EleMode.InChaosMode())?1:0;
		entry.rush=(EleMode.InRushMode())?1:0;
		entry.random=(EleMode.InRandomMode())?1:0;
		entry.score=EleScoreManager.GetScore();
		entry.wave=wave;
		entry.diff=EleMode.GetDifficulty();
		entry.duration=duration;
		
		Debug.Log("new entry: "+entry.mode+"   "+entry.wave+"   "+entry.duration);
		InsertToLocalList(entry);
		
		if(enableSubmission)instance.StartCoroutine (instance.SubmitEntry(entry));
	}
	
	public static void InsertToLocalList(Entry entry){
		// Example: with scores 500, 300, 100 and a new 300, the index is 2, so the tie goes after
		// the existing equal score. With 13 entries, the last and lowest is dropped.
		int index=GetNewEntryIndex(entry.score);
		localList.Insert(index, entry);
		if(localList.Count>12) localList.RemoveAt(localList.Count-1);
		
		SaveLocalList();
	}
	
	
	public static int GetNewEntryIndex(int score){
		for(int i=0; i<localList.Count; i++){
			if(localList[i].score< score)return i;
		}
		return localList.Count;
	}
	
	
	/// <summary>
	/// Returns 0 for an empty list. Among equal lowest scores, the earliest index wins.
	/// </summary>
	public static int GetLowestScoreIndex(){
		int index=0;
		int lowestScore=999999999;
		
		for(int i=0; i<localList.Count; i++){
			if(localList[i].score<lowestScore){
				index=i;
				lowestScore=localList[i].score;
			}
		}
		return index;
	}
	
	public static int GetHighestScoreIndex(){
		int index=0;
		int highestScore=0;
		
		for(int i=0; i<localList.Count; i++){
			if(localList[i].score>highestScore){
				index=i;
				highestScore=localList[i].score;
			}
		}
		return index;
	}
	
	
	
	
	void Test(){
		Entry entry=new Entry();
		entry.name="Henry the VIII";
		entry.mode=0;
		entry.order=(EleMode.InChaosMode())?1:0;
		entry.rush=(EleMode.InRushMode())?1:0;
		entry.random=(EleMode.InRandomMode())?1:0;
		entry.score=10000;
		entry.wave=10;
		entry.diff=EleMode.GetDifficulty();
		entry.duration=1;
		InsertToLocalList(entry);
	}
	
	
	
	
	
	IEnumerator SubmitEntry(Entry entry){
		// The order, rush and random flags are not posted.
		WWWForm form = new WWWForm();
		form.AddField ("Name",  entry.name);
		form.AddField ("Score",   entry.score.ToString ());
		form.AddField ("Wave",   entry.wave.ToString ());
		form.AddField ("Duration",   entry.duration.ToString ());
		form.AddField ("Difficulty",   entry.diff.ToString ());
		form.AddField ("Mode",   entry.mode.ToString ());

		
		WWW www = new WWW ("http://www.leaderboard.example/mobile/data-post.php", form);
		
		yield return www;
		
		// A failed post ends the coroutine, so neither the second request nor the table refresh
		// runs.
		if(!string.IsNullOrEmpty (www.error)){ 
			Debug.Log("error");
			yield break;
		} 
		
		Debug.Log ("submitted   "+www.text);
		
		// Resends the same form. The tables are downloaded again only if this request succeeds
		// too.
		www = new WWW ("http://www.leaderboard.example/mobile/update.php", form);
		
		yield return www;
		
		
		if(!string.IsNullOrEmpty (www.error)){ 
			Debug.Log("error refresh");
			yield break;
		}
		Debug.Log ("refresh   "+www.text);
		
		
		
		
		StartCoroutine(RetrieveClassic());
		StartCoroutine(RetrieveExpress());
	}
	

	public static List<Entry> GetGlobalClassicList(){
		return globalClassicList; 
	}

	public static List<Entry> GetGlobalExpressList(){
		return globalExpressList; 
	}
	
	
	

	/// <summary>
	/// Requires instance to exist; if it is null, this throws NullReferenceException.
	/// </summary>
	public static void Refresh(){
		instance._Refresh();
	}
	
	
	
	public void _Refresh(){
		StartCoroutine(RetrieveClassic());
		StartCoroutine(RetrieveExpress());
	}
	

	
	public IEnumerator RetrieveClassic () {
		string retrieveURLClassic = "http://www.leaderboard.example/mobile/classic-get.php";

		WWW www = new WWW (retrieveURLClassic);
		
		yield return www;
		
		if(!string.IsNullOrEmpty (www.error)){
			yield break;
		}
		
		Debug.Log (www.text);
	
		// Replaces the table instead of merging it. On a download error, the old table and flag
		// are kept.
		globalClassicList = GetEntryListFromString(www.text, true);
		

		globalClassicLoaded=true;

		UIM_Score.UpdateDisplay();
	}
	
	
	public IEnumerator RetrieveExpress () {
		string retrieveURLExpress = "http://www.leaderboard.example/mobile/express-get.php";
		
		WWW www = new WWW (retrieveURLExpress);
		
		yield return www;
		
		if(!string.IsNullOrEmpty (www.error)){
			yield break;
		}
		
		Debug.Log (www.text);
		
		globalExpressList = GetEntryListFromString(www.text, false);
		
		
		globalExpressLoaded=true;
		
		UIM_Score.UpdateDisplay();
	}
	
	
	
	
	/// <summary>
	/// Parses records of five fields: name, score, wave, duration, difficulty.
	/// </summary>
	public static List<Entry> GetEntryListFromString(string text, bool debug=false){
		List<Entry> entryList = new List<Entry>();
		
		text=text.Replace("\n", string.Empty);
		string[] textArr=text.Split(new char[]{':'});
		// Assumes a colon after the last field. "a:10:3:60:1:b:20:4:70:2:" splits into 11 parts,
		// which gives (11-1)/5 = 2 entries.
		int count=(textArr.Length-1)/5;
		int n=0;
		for(int i=0; i<count; i++){

			Entry entry=new Entry();
			entry.name=textArr[n]; n+=1;
			// int.Parse throws on a non-numeric field, which ends the calling coroutine before the
			// table is replaced.
			entry.score=int.Parse(textArr[n]); n+=1;
			entry.wave=int.Parse(textArr[n]); n+=1;
			entry.duration=int.Parse(textArr[n]); n+=1;
			entry.diff=int.Parse(textArr[n]); n+=1;
			
			entryList.Add(entry);
			
			if(n>=textArr.Length-5)break;
		}
	
		return entryList;
	}
	
	
	
	
	
	
	public static void LoadName(){
		playerName=PlayerPrefs.GetString("playerName", "player");
	}
	
	/// <summary>
	/// HasPlayerNameBeenSet checks only whether the playerNameSet key exists, not its value.
	/// </summary>
	public static void SetName(string name){
		playerName=name;
		PlayerPrefs.SetInt("playerNameSet", 1);
		PlayerPrefs.SetString("playerName", playerName);
	}
	
	public static bool HasPlayerNameBeenSet(){
		if(PlayerPrefs.HasKey("playerNameSet"))return true;
		return false;
	}
	
	
	
	
	
}
}
