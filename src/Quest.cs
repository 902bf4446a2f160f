/*
 * Finds quest and area records by master id. It searches the regular quest list in DataManager
 * first and the event list second, so the regular list wins and null means neither list matched.
 */
using UnityEngine;
using System.Collections;

public class Quest {
	public static IDictionary GetQuest(string master_id){
		IDictionary result = __GetQuest(DataManager.Instance.quest, master_id);
		if( result != null ){
			return result;
		}

		return __GetQuest(DataManager.Instance.quest_event, master_id);
	}


	public static IDictionary GetArea(string master_id){
		IDictionary result = __GetArea(DataManager.Instance.quest, master_id);
		if( result != null ){
			return result;
		}

		return __GetArea(DataManager.Instance.quest_event, master_id);
	}


	static IDictionary __GetArea(IList list, string master_id){
		foreach( IDictionary area in list ){
			if( area["master_id"].ToString() == master_id ){
				return area;
			}
		}

		return null;
	}

	/// <summary>
	/// Walks each area's quests list in order and returns the first quest whose master_id, compared
	/// as a string, equals the argument.
	/// </summary>
	static IDictionary __GetQuest(IList list, string master_id){
		foreach( IDictionary area in list ){
			foreach( IDictionary quest in (IList)area["quests"] ){
				if( quest["master_id"].ToString() == master_id ){
					return quest;
				}
			}
		}
		return null;
	}
}
