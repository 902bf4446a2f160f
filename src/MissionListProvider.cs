/*
 * Builds mission entries from dictionary rows and renders them with a title, a reward thumbnail, a
 * stamp and badges. Set drops missions linked to "Review" unless DataManager reports is_invite. It
 * then orders the rest with DataSort and calls apply. GetScoreString builds a coloured progress
 * suffix from clear_score and score.
 */
using UnityEngine;
using System;
using System.Collections;

public class MissionListData : ListData
{
	public string master_id;
	public string title;
	public string message;
	public int item_type;
	public string item_id;
	public int item_count;
	public bool is_received;
	public bool is_clear;
	public bool daily;  
	public string link;  
	public string link_text;  
	public string form_key;
	public int score;
	public int clear_score;
	public bool is_max;
	  
	/// <summary>
	/// Returns empty for received or cleared missions, when clear_score is 1, and when is_max is
	/// set with a score of 0. Otherwise it wraps the "at" text and the remaining count in a colour
	/// tag. Example: clear_score 10 and score 3 give a remaining count of 7.
	/// </summary>
	public string GetScoreString() {
		if(is_received) {  
			return string.Empty; 
		} 
		if(clear_score == 1) {
			return string.Empty; 
		} 
		if(is_clear) {
			return string.Empty; 
		}  
		if(is_max && score == 0) {
			return string.Empty; 
		} 
		return "[e6b717](" + SingletonMonoBehaviour<LanguageManager>.Instance.lang("at") + (clear_score - score).ToString() + ")[-]";
	}
}
	
public class MissionListItem : ListItem<MissionListData>
{
	[SerializeField]
	protected GameObject ThumbItem;

	ThumbItem thumb;
	
	void Awake() {
		thumb = SingletonMonoBehaviour<Factory>.Instance.createGameObject(this.ThumbItem, this.gameObject, null).GetComponent<ThumbItem>();
		thumb.transform.SetLocalScaleXY(0.7f, 0.7f);
		thumb.transform.SetLocalXY(45f, -5f);
	}
	
	protected override void SetData (MissionListData value) {
		base.SetData (value);

		transform.FindLabel("Title").text = value.title;
		thumb.SetItem(value.item_type, value.item_id, value.item_count);
		transform.FindLabel("Count").text = LanguageManager.MULTIPLY + value.item_count.ToString();
		
		// The stamp and icon are changed only for received or cleared missions and are left as
		// they are otherwise. Received takes priority, and only that branch stops the blink.
		UISprite stamp = transform.FindSprite("Stamp");
		if(value.is_received) {
			transform.FindGo("Icon").SetActive(false);
			stamp.gameObject.SetActive(true);
			stamp.spriteName = "mission_received";
			stamp.gameObject.GetComponent<SGBlink>().Stop();
		} else if(value.is_clear) {
			transform.FindGo("Icon").SetActive(false);
			stamp.gameObject.SetActive(true);
			stamp.spriteName = "mission_clear";
		}
		// The Daily badge wins over New. New appears only when Score has no MISSION entry for
		// master_id.
		if(value.daily) {
			transform.FindGo("Daily").SetActive(true);
		} else if(!Score.Exist(Score.MISSION, value.master_id)) {
			transform.FindGo("New").SetActive(true);
		}

	}
}

public class MissionListProvider : ListProvider<MissionListData, MissionListItem>
{
	public void Set(IList list) {
		int index = 0;
		foreach(IDictionary mission in list) {
			MissionListData data = new MissionListData();
			data.master_id = mission["master_id"].ToString();
			data.title = mission["name"].ToString();
			data.message = mission["message"].ToString();
			data.clear_score = (int)mission["clear_score"];
			data.score = (int)mission["score"];
			data.item_type = (int)mission["item_type"];
			data.item_id = mission["item_id"].ToString();
			data.item_count = (int)mission["item_count"];
			data.is_clear = (bool)mission["is_clear"];
			data.is_received = (bool)mission["is_received"];
			data.daily = (bool)mission["daily"];
			// Skipped rows leave the loop before the increment, so index counts only kept rows.
			// DataSort uses it as the final tie-breaker.
			data.index = index;
			data.link = mission["link"].ToString();
			data.link_text = mission["link_text"].ToString();
			data.is_max = (bool)mission["is_max"];
			 
			// form_key is read only for cleared but unreceived missions and stays null for all
			// others.
			if(data.is_clear && !data.is_received) {
				data.form_key = mission["form_key"].ToString();
			}
			
			if(!SingletonMonoBehaviour<DataManager>.Instance.is_invite) {
				if(data.link == "Review") {
					continue;
				}
			}
			data_list.Add(data);
			index++;
		} 
		data_list.Sort(DataSort);
		apply();  
	}
	
	/// <summary>
	/// Puts cleared before uncleared, then daily before non-daily, then higher index first.
	/// Example: two uncleared non-daily entries with indexes 0 and 2 give 2.CompareTo(0) = 1, so
	/// index 2 is listed first.
	/// </summary>
	protected static int DataSort(MissionListData a, MissionListData b) {
		// CLEAR IS TOP
		if(a.is_clear) {
			if(!b.is_clear) {
				return -1;
			}
		}
		if(!a.is_clear) {
			if(b.is_clear) {
				return 1;
			}
		} 
		 
		// DAILY is TOP
		if(a.daily) {
			if(!b.daily) {
				return -1;
			}
		}
		if(!a.daily) {
			if(b.daily) {
				return 1;
			}
		}
		 
		return b.index.CompareTo(a.index);
	}
}   
